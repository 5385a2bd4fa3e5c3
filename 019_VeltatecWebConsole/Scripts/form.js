// The site renders numbers and dates in ru-RU (decimal comma, dd.MM.yyyy), which jQuery Validate's
// own number, range and date checks reject; these accept them.
(function ($) {
    var num = function (value) { return parseFloat(String(value).replace(',', '.')); };
    $.validator.methods.number = function (value, element) {
        return this.optional(element) || /^-?\d*[.,]?\d+$/.test(value);
    };
    $.validator.methods.range = function (value, element, param) {
        return this.optional(element) || (num(value) >= param[0] && num(value) <= param[1]);
    };
    $.validator.methods.date = function (value, element) {
        return this.optional(element) || /^\d{1,2}\.\d{1,2}\.\d{4}( \d{1,2}:\d{2}(:\d{2})?)?$/.test(value) || !/Invalid|NaN/.test(new Date(value));
    };
})(jQuery);
