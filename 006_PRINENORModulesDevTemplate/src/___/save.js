// Sends the edit form's own fields (not the WebForms state) to url?act=add, or ?act=update when hfKey holds
// the record id; the answer "ok" is success, any other text the error.
function Save(url) {
    if (!PRINENOR_Validate()) return;
    var data = [], form = document.forms[0];
    for (var i = 0; i < form.elements.length; i++) {
        var e = form.elements[i];
        if (e.name && e.name.indexOf("__") != 0 && e.type != "button") data.push(encodeURIComponent(e.name) + "=" + encodeURIComponent(e.value));
    }
    var key = document.getElementById("hfKey").value;
    var x = new XMLHttpRequest();
    x.open("POST", url + "?act=" + (key ? "update" : "add"));
    x.setRequestHeader("Content-Type", "application/x-www-form-urlencoded");
    x.onload = function () { ShowResult(x.responseText.split("<!DOCTYPE")[0]); };
    x.send(data.join("&"));
}
function ShowResult(text) {
    document.getElementById("lblResult").innerHTML = text == "ok" ? "保存成功！" : "保存失败：" + text;
    if (text == "ok" && !document.getElementById("hfKey").value) document.forms[0].reset();
}
