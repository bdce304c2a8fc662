// 列表项点击：转到其 data-href
document.addEventListener('click', function (e) {
    var item = e.target.closest('[data-href]');
    if (item && item.getAttribute('data-href') !== '#') {
        location.href = item.getAttribute('data-href');
    }
});
