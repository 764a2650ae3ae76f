// Storage, classes through storage and JSON, cookies, JSON helpers.
const test = require('node:test');
const assert = require('node:assert');
const { page } = require('./page');

test('the built script defines every class, and its static constructors set the local flags', () => {
    const w = page();
    for (const type of [w.ZendeNex.Storage, w.ZendeNex.PopOptions, w.ZendeNex.RalleMexUser, w.ZendeNex.Inform, w.Rx, w.Snsb, w.LocalExceptions, w.Strings])
        assert.strictEqual(typeof type, 'function');
    assert.strictEqual(w.localStorage.getItem('@NextGen'), 'false');
    assert.strictEqual(w.localStorage.getItem('@StopOnError'), 'false');
});

test('local and session storage keep values with their types', () => {
    const w = page(), S = w.ZendeNex.Storage;
    S.setLocal('s', 'text');
    S.setLocal('f', false);
    S.setLocal('n', null);
    S.setLocal('o', { a: 1, b: [true] });
    assert.deepStrictEqual([S.getLocal('s'), S.getLocal('f'), S.getLocal('n'), S.getLocal('missing')], ['text', false, null, undefined]);
    assert.strictEqual(JSON.stringify(S.getLocal('o')), '{"a":1,"b":[true]}');
    assert.match(w.localStorage.getItem('o'), /^@@object@@/);
    S.removeLocal('s');
    assert.strictEqual(S.getLocal('s'), undefined);
    S.setSession('t', true);
    assert.strictEqual(S.getSession('t'), true);
    S.removeSession('t');
    assert.strictEqual(S.getSession('t'), undefined);
});

test('DefaultLocal writes only when the key is absent, so a stored false is kept', () => {
    const w = page(), S = w.ZendeNex.Storage;
    S.setLocal('k', false);
    S.defaultLocal('k', true);
    S.defaultLocal('new', 'x');
    assert.deepStrictEqual([S.getLocal('k'), S.getLocal('new')], [false, 'x']);
});

test('a stored object that will not parse reads undefined and is reported', () => {
    const w = page();
    w.localStorage.setItem('bad', '@@object@@{oops');
    assert.strictEqual(w.ZendeNex.Storage.getLocal('bad'), undefined);
    assert.strictEqual(w.reports.length, 1);
    assert.match(w.reports[0][1], /^Syntax error parsing stored object/);
});

test('class instances survive storage, without _ and $ members or functions', () => {
    const w = page(), S = w.ZendeNex.Storage;
    const user = new w.ZendeNex.RalleMexUser();
    user.email = 'a@b.cd';
    S.setLocal('u', { who: user, _hidden: 1, $jq: 2, fn: () => 1 }, true);
    assert.strictEqual(user.__classname__, undefined);
    const back = S.getLocal('u', true);
    assert.ok(back.who instanceof w.ZendeNex.RalleMexUser);
    assert.deepStrictEqual(Object.keys(back), ['who']);
    assert.strictEqual(back.who.email, 'a@b.cd');
    assert.strictEqual(back.who.__classname__, undefined);
});

test('PublicParse rebuilds a nested class and refuses an invalid class name with a warning', () => {
    const w = page(), Rx = w.Rx;
    const back = Rx.publicParse(Rx.publicStringify({ list: { who: new w.ZendeNex.RalleMexUser() } }));
    assert.ok(back.list.who instanceof w.ZendeNex.RalleMexUser);
    const refused = Rx.publicParse('{"__classname__": "alert(1)"}');
    assert.strictEqual(refused.constructor, w.Object);
    assert.deepStrictEqual(w.reports, [['warn', 'Unable to reconstruct alert(1) class']]);
});

test('TypeClass marks, TypeClean unmarks and ReCast rebuilds', () => {
    const w = page(), Rx = w.Rx;
    const o = { who: new w.ZendeNex.RalleMexUser() };
    Rx.typeClass(o);
    assert.deepStrictEqual([o.__classname__, o.who.__classname__], [undefined, 'ZendeNex.RalleMexUser']);
    Rx.typeClean(o);
    assert.strictEqual(o.who.__classname__, undefined);
    const cast = Rx.reCast({ email: 'e' }, w.ZendeNex.RalleMexUser);
    assert.ok(cast instanceof w.ZendeNex.RalleMexUser);
    assert.strictEqual(cast.email, 'e');
});

test('a cookie set with SetCookie reads back with GetCookie and is gone after RemoveCookie', () => {
    const w = page(), S = w.ZendeNex.Storage;
    S.setCookie('first', 'a; b=c');
    S.setCookie('secondary', 'other');
    S.setCookie('second', { n: 1 });
    assert.match(w.document.cookie, /first=a%3B%20b%3Dc/);
    assert.strictEqual(S.getCookie('first'), 'a; b=c');
    assert.deepStrictEqual({ ...S.getCookie('second') }, { n: 1 });
    S.removeCookie('first');
    assert.strictEqual(S.getCookie('first'), null);
    assert.deepStrictEqual([S.getCookie('missing'), S.getCookie('ary')], [null, null]);
});

test('PrettyJson indents with a tab by default, and a failure gives a warning and ""', () => {
    const w = page(), Rx = w.Rx;
    assert.strictEqual(Rx.prettyJson({ a: 1 }), '{\n\t"a": 1\n}');
    assert.strictEqual(Rx.prettyJson({ a: 1 }, ' '), '{\n "a": 1\n}');
    const loop = {};
    loop.self = loop;
    assert.strictEqual(Rx.prettyJson(loop), '');
    assert.strictEqual(w.reports[0][0], 'warn');
});

test('FnStringify keeps functions as text; CompareObjects compares JSON, nulls unequal', () => {
    const w = page();
    assert.strictEqual(w.Rx.fnStringify({ f: function (a) { return a; } }), '{"f":"function (a) { return a; }"}');
    const same = w.ZendeNex.Storage.compareObjects;
    assert.deepStrictEqual([same({ a: 1 }, { a: 1 }), same({ a: 1, b: 2 }, { b: 2, a: 1 }), same(null, null)], [true, false, false]);
});
