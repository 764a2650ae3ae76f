// Error logging and popup options.
const test = require('node:test');
const assert = require('node:assert');
const { page } = require('./page');

const log = (w, name) => w.ZendeNex.Storage.getLocal(name + '-Log');

test('Error builds the error, reports it and appends it to the "Error-Log"', () => {
    const w = page(), L = w.LocalExceptions;
    const error = L.error('Bad', 'it broke', 'load');
    assert.strictEqual(error.message, 'Bad: it broke (LOGGED=true)');
    assert.deepStrictEqual(w.reports, [['error', 'load() Error: Bad: it broke (LOGGED=true)']]);
    L.ajaxError('Ajax', 'get', { status: 404, statusText: 'Not Found' }, 'no page', null);
    const entries = log(w, 'Error');
    assert.deepStrictEqual(Array.from(entries, e => e.m), ['load() Error: Bad: it broke (LOGGED=true)', 'Error: Ajax: get: (404) Not Found\nno page (LOGGED=true)']);
    assert.strictEqual(entries[0].u, 'https://zendenex.test/');
});

test('LogException reports an error once, and not after LocalExceptions.Error made it', () => {
    const w = page(), L = w.LocalExceptions;
    const error = new w.Error('lost');
    L.logException(error, 'saving');
    L.logException(error, 'saving');
    L.logException(L.error('Bad', 'x', null), 'again');
    assert.deepStrictEqual(w.reports.map(r => r[1]), ['saving : Error: lost', 'Error: Bad: x (LOGGED=true)']);
    assert.strictEqual(error.message, 'saving : Error: lost (LOGGED=true)');
});

test('SaveLog appends to "<log>-Log" and Snsb.Halt stops it and LogException', () => {
    const w = page(), L = w.LocalExceptions;
    L.SaveLog('Audit', 'one');
    L.SaveLog('Audit', 'two');
    w.Snsb.halt = true;
    L.SaveLog('Audit', 'three');
    L.logException(new w.Error('quiet'), 'x');
    assert.deepStrictEqual(Array.from(log(w, 'Audit'), e => e.m), ['one', 'two']);
    assert.deepStrictEqual(w.reports, []);
});

test('Format, Fn, NullReferenceException and NotImplementedException', () => {
    const w = page(), L = w.LocalExceptions;
    assert.strictEqual(L.format('Kind', 'text'), 'Kind : text');
    assert.strictEqual(w.eval('(function named() { return LocalExceptions.fn(arguments); })()'), 'named');
    assert.throws(() => L.get_nullReferenceException(), { message: 'Null Reference' });
    assert.strictEqual(L.notImplementedException().message, 'Not Implimented');
});

test('PopOptions: close button from the image folder, Fade 300, SetOk, SetCancel and Set', () => {
    const w = page();
    w.ZendeNex.Project.Config.imgPath2 = '/img/';
    const options = new w.ZendeNex.PopOptions(null);
    assert.deepStrictEqual([options.closeBtnFace, options.fade], ['/img/closebtn34.png', 300]);
    options.setOk(false).setCancel(false).set('Hello').set(o => { o.width = 5; }).set({ css: { a: 1 } }).set({ css: { b: 2 } });
    assert.deepStrictEqual([options.ok, options.cancel, options.msg, options.width], [true, true, 'Hello', 5]);
    assert.strictEqual(JSON.stringify(options.css), '{"a":1,"b":2}');
});
