// Strings and dates, ids, events, values, timing, the NextGen switch, identity.
const test = require('node:test');
const assert = require('node:assert');
const { page } = require('./page');

test('ParaCase, StdDate, StdTzDate and the regular expressions', () => {
    const w = page();
    assert.deepStrictEqual([w.Strings.paraCase('word'), w.Strings.paraCase(null)], ['Word', '']);
    const date = new w.Date(2020, 0, 2, 13, 5);
    assert.strictEqual(w.Strings.stdDate(date), 'Thu Jan 02 2020 01:05 PM');
    assert.match(w.Strings.stdTzDate(date), /^Thu Jan 02 2020 01:05 PM [+-]\d\d:\d\d$/);
    assert.strictEqual('a b/c.txt'.replace(w.Strings.safeFileNameRx, '_'), 'a_b_c.txt');
    assert.deepStrictEqual([w.Rx.emailFilter.test('Ann@Mail.org'), w.Rx.emailFilter.test('ann@mail')], [true, false]);
});

test('NewId, NewGuid and RandomOf', () => {
    const w = page(), N = w.Snsb;
    const [a, b] = [N.get_newId(), N.get_newId()];
    assert.match(a, /^\d+q\d+n1$/);
    assert.match(b, /n2$/);
    const guids = new Set();
    for (let i = 0; i < 50; i++) {
        const guid = N.get_newGuid();
        assert.match(guid, /^[0-9a-f]{8}-[0-9a-f]{4}-4[0-9a-f]{3}-[89ab][0-9a-f]{3}-[0-9a-f]{12}$/);
        guids.add(guid);
    }
    assert.strictEqual(guids.size, 50);
    const draws = new Set(Array.from({ length: 200 }, () => N.randomOf(3)));
    assert.deepStrictEqual([...draws].sort(), [0, 1, 2, 3]);
});

test('SwallowAllMouseEvents cancels the events and CancelEvent keeps the last one', () => {
    const w = page('<div id="box"></div>');
    w.Snsb.swallowAllMouseEvents(w.jQuery('#box'));
    const click = new w.MouseEvent('click', { bubbles: true, cancelable: true });
    w.document.getElementById('box').dispatchEvent(click);
    assert.ok(click.defaultPrevented);
    assert.strictEqual(w.Snsb.lastEvent.originalEvent, click);
});

test('IsEmpty, IsjQueryObject and ValueList', () => {
    const w = page(), N = w.Snsb;
    assert.deepStrictEqual([0, '', null, [], {}, [0], { a: 0 }, 'x'].map(v => N.isEmpty(v)), [true, true, true, true, true, false, false, false]);
    assert.deepStrictEqual([N.isjQueryObject(w.jQuery('body')), N.isjQueryObject({})], [true, false]);
    assert.deepStrictEqual([...N.valueList({ a: 1, b: 'two' })], [1, 'two']);
});

test('Defer runs inline with -1, else later', async () => {
    const w = page(), ran = [];
    w.Snsb.defer(() => ran.push('inline'), -1);
    w.Snsb.defer(() => ran.push('later'));
    assert.deepStrictEqual(ran, ['inline']);
    await new Promise(done => setTimeout(done, 20));
    assert.deepStrictEqual(ran, ['inline', 'later']);
});

test('WaitOn on a selector calls back with the element that appears 50 ms later', async () => {
    const w = page();
    const start = Date.now();
    setTimeout(() => w.jQuery('body').append('<p id="late"></p>'), 50);
    const found = await new Promise(done => w.Snsb.waitOn(done, '#late'));
    assert.strictEqual(found[0].id, 'late');
    assert.ok(Date.now() - start >= 45);
});

test('WaitOn on a function polls until it holds or time runs out', async () => {
    const w = page();
    let start = Date.now();
    const held = await new Promise(done => w.Snsb.waitOn(done, () => Date.now() - start > 40));
    assert.strictEqual(held, true);
    start = Date.now();
    const timedOut = await new Promise(done => w.Snsb.waitOn(done, () => false, 60));
    assert.strictEqual(timedOut, false);
    assert.ok(Date.now() - start >= 60);
});

test('NextGen runs nextFn when the "@NextGen" flag is true, then finds it in the cookie', () => {
    const w = page(), N = w.Snsb, ran = [];
    N.nextGen(() => ran.push('next'), () => ran.push('now'));
    w.localStorage.setItem('@NextGen', 'true');
    N.nextGen(() => ran.push('next'), () => ran.push('now'));
    assert.match(w.document.cookie, /NextGen=true/);
    assert.strictEqual(w.localStorage.getItem('@NextGen'), null);
    N.nextGen(() => ran.push('next'));
    N.nowGen(() => ran.push('nowGen'));
    assert.deepStrictEqual(ran, ['now', 'next', 'next', 'nowGen']);
});

test('MasterId is kept in a cookie and cached, IsPxUser reads it, empty removes it', () => {
    const w = page(), N = w.Snsb;
    w.document.cookie = 'NsbMasterId=PX7';
    assert.deepStrictEqual([N.get_masterId(), N.get_isPxUser()], ['PX7', true]);
    w.document.cookie = 'NsbMasterId=AB1';
    assert.strictEqual(N.get_masterId(), 'PX7');
    N.set_masterId('');
    assert.doesNotMatch(w.document.cookie, /NsbMasterId/);
    N.set_masterId('CD2');
    assert.deepStrictEqual([w.ZendeNex.Storage.getCookie('NsbMasterId'), N.get_isPxUser()], ['CD2', false]);
});
