// Posts every form to its handler (the form's action) and reads the Json answer: an error or a
// status other than "ok" is shown, a "response" is written into the form's <output>, else the page reloads.
document.addEventListener('submit', function (ev) {
    var form = ev.target, xhr = new XMLHttpRequest();
    ev.preventDefault();
    xhr.open('POST', form.action);
    xhr.onload = function () {
        var answer;
        try { answer = JSON.parse(xhr.responseText); } catch (e) { answer = { err: xhr.status + ' ' + xhr.statusText }; }
        var output = form.querySelector('output');
        if (answer.response !== undefined && output) { output.textContent = answer.response; }
        else if (answer.err || (answer.status && answer.status !== 'ok')) { alert(answer.err || answer.status); }
        else { location.reload(); }
    };
    xhr.send(new FormData(form));
});
