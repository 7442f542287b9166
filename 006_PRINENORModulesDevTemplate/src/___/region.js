// The province, city and area lists of the edit pages' province1, city1 and zone1 selects. Each row is
// one province, a city in it and an area in that city, each as "code|name", the form the pages' code reads.
var Regions = [
    ["110000|北京市", "110100|北京市", "110101|东城区"],
    ["310000|上海市", "310100|上海市", "310101|黄浦区"],
    ["440000|广东省", "440100|广州市", "440103|荔湾区"],
    ["330000|浙江省", "330100|杭州市", "330102|上城区"]
];
// Fills the select of the given level (0 province, 1 city, 2 area) with the entries under the chosen
// entry of the level above, after its empty option.
function FillRegion(level) {
    var names = ["province1", "city1", "zone1"], select = document.getElementsByName(names[level])[0];
    if (!select) return;
    var above = level == 0 ? "" : document.getElementsByName(names[level - 1])[0].value, seen = {};
    select.options.length = 1;
    for (var i = 0; i < Regions.length; i++) {
        var value = Regions[i][level];
        if ((level == 0 || Regions[i][level - 1] == above) && !seen[value]) {
            seen[value] = true;
            select.add(new Option(value.split("|")[1], value));
        }
    }
    if (level < 2) {
        select.onchange = function () { FillRegion(level + 1); };
        FillRegion(level + 1);
    }
}
document.addEventListener("DOMContentLoaded", function () { FillRegion(0); });
