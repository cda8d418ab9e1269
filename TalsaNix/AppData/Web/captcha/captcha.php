<?php
// The captcha picture: the code of the token t (see inc_captcha.php) as a PNG.
require __DIR__ . "/../inc_captcha.php";
$image = imagecreate(70, 24);
imagecolorallocate($image, 255, 255, 255);
imagestring($image, 5, 12, 4, captcha_code($_GET["t"] ?? ""), imagecolorallocate($image, 0, 0, 0));
header("Content-Type: image/png");
imagepng($image);
