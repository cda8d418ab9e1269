<?php
// Captcha of the pages: captcha/captcha.php draws the code of a random token, the form sends the token
// and the code typed back. No session: the written pages start with a byte order mark, so no header can follow.
$captchaWrong = "The code from the picture is not right.";

function captcha_code($token)
{
    return strtoupper(substr(md5($token . __FILE__ . filemtime(__FILE__)), 0, 5));
}

function captcha_ok()
{
    return strtoupper(trim($_POST["captcha"] ?? "")) === captcha_code($_POST["captchaToken"] ?? "");
}

function captcha_field()
{
    $token = bin2hex(random_bytes(8));
    return '<input type="hidden" name="captchaToken" value="' . $token . '">'
        . '<img src="captcha/captcha.php?t=' . $token . '" alt=""> <input type="text" name="captcha" size="6">';
}
