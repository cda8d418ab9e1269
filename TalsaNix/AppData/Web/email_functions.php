<?php
// Sends a plain text e-mail with PHP's mail() or, when the page's $smtpMode is "smtp", through the page's
// SMTP server with PHPMailer (its folder PHPMailer-master beside the pages).
// Returns "" when the message was handed on, otherwise the error.
function send_email($from, $to, $subject, $body)
{
    global $smtpMode, $smtpHost, $smtpPort, $smtpSecure, $smtpAuth, $smtpUsername, $smtpPassword;
    if ($smtpMode == "smtp") {
        require_once __DIR__ . "/PHPMailer-master/src/Exception.php";
        require_once __DIR__ . "/PHPMailer-master/src/PHPMailer.php";
        require_once __DIR__ . "/PHPMailer-master/src/SMTP.php";
        $mail = new PHPMailer\PHPMailer\PHPMailer();
        $mail->isSMTP();
        $mail->Host = $smtpHost;
        $mail->Port = $smtpPort;
        $mail->SMTPSecure = $smtpSecure;
        $mail->SMTPAuth = $smtpAuth;
        $mail->Username = $smtpUsername;
        $mail->Password = $smtpPassword;
        $mail->CharSet = "UTF-8";
        $mail->setFrom($from);
        $mail->addAddress($to);
        $mail->Subject = $subject;
        $mail->Body = $body;
        return $mail->send() ? "" : $mail->ErrorInfo;
    }
    $headers = "From: " . $from . "\r\nContent-Type: text/plain; charset=UTF-8";
    return mail($to, "=?UTF-8?B?" . base64_encode($subject) . "?=", $body, $headers) ? "" : "mail() failed";
}

// The error for an address typed into a page's form, or "" when it is taken.
function address_error($email)
{
    global $resultEmptyEmail, $resultIncorrectEmail, $captchaWrong;
    if ($email == "") {
        return $resultEmptyEmail;
    }
    if (!filter_var($email, FILTER_VALIDATE_EMAIL)) {
        return $resultIncorrectEmail;
    }
    return captcha_ok() ? "" : $captchaWrong;
}

// The page with its form and the result of the last send.
function show_page($result, $email)
{
    global $pageTitle, $pageLogoURL, $pageDescription, $backURL, $backText, $pageSubmitText;
?>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8">
<title><?php echo $pageTitle; ?></title>
<link rel="stylesheet" href="emasubscribe.css">
</head>
<body>
<?php if ($pageLogoURL != "") { ?><img src="<?php echo $pageLogoURL; ?>" alt=""><?php } ?>
<div class="description">
<h1><?php echo $pageTitle; ?></h1>
<p><?php echo $pageDescription; ?></p>
<div id="backToMainPage"><a href="<?php echo $backURL; ?>"><?php echo $backText; ?></a></div>
</div>
<p class="result"><?php echo htmlspecialchars($result); ?></p>
<form method="post">
<input type="text" name="email" value="<?php echo htmlspecialchars($email); ?>" placeholder="E-mail">
<?php echo captcha_field(); ?>
<input type="submit" value="<?php echo $pageSubmitText; ?>">
</form>
</body>
</html>
<?php
}
