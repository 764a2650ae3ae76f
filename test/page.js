// Opens a page in jsdom at an https address and loads jquery, ss.js and bin/ZendeNex.js into it with
// window.eval, in that order, as a page's script tags do. What the library reports to the console is
// kept in window.reports as [kind, text].
const fs = require('node:fs');
const path = require('node:path');
const { JSDOM } = require('jsdom');

const root = path.join(__dirname, '..');
const scripts = [require.resolve('jquery'), path.join(root, 'stubs/ScriptSharp/ss.js'), path.join(root, 'bin/ZendeNex.js')]
    .map(file => fs.readFileSync(file, 'utf8'));

exports.page = function (body = '') {
    const { window } = new JSDOM(`<!DOCTYPE html><body>${body}</body>`, { url: 'https://zendenex.test/', runScripts: 'outside-only' });
    window.reports = [];
    for (const kind of ['error', 'warn'])
        window.console[kind] = text => window.reports.push([kind, String(text)]);
    scripts.forEach(script => window.eval(script));
    return window;
};
