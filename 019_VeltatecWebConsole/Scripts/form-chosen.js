$(function () { $('.chosen-select').chosen({ width: '100%' }); });
