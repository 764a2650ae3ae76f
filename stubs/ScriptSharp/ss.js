// Stand-in for the Script# runtime script: only the helpers that bin/ZendeNex.js calls.
var ss = {
    // A class's full name, kept on its constructor by the compiler; a built-in's own name ("Object").
    typeName: function (type) {
        return type.__typeName || type.name;
    },
    // String.Format: {n} is the n-th value.
    format: function (format) {
        var values = arguments;
        return format.replace(/\{(\d+)\}/g, function (m, n) { return values[+n + 1]; });
    },
    // A Dictionary from name/value pairs.
    dict: function () {
        var d = {};
        for (var i = 0; i < arguments.length; i += 2)
            d[arguments[i]] = arguments[i + 1];
        return d;
    },
    // Date.Format: hh (12-hour), mm, tt (AM/PM) and zzz (+hh:mm); the rest is kept.
    formatDate: function (date, format) {
        var h = date.getHours(), zone = -date.getTimezoneOffset(), z = Math.abs(zone);
        var two = function (n) { return (n < 10 ? '0' : '') + n; };
        return format.replace(/hh|mm|tt|zzz/g, function (part) {
            return part == 'hh' ? two(h % 12 || 12) : part == 'mm' ? two(date.getMinutes()) : part == 'tt' ? (h < 12 ? 'AM' : 'PM')
                : (zone < 0 ? '-' : '+') + two(Math.floor(z / 60)) + ':' + two(z % 60);
        });
    }
};
