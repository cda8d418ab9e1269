<?php
$pageTitle = "Unsubscribe";
$pageLogoURL = "";
$backText = "Back to the website";
$backURL = "https://www.example.com/";
$pageSubmitText = "Unsubscribe";
$pageDescription = "Enter your e-mail address to stop receiving our newsletter.";
$resultSuccess = "Your address has been unsubscribed.";
$resultEmptyEmail = "Please enter your e-mail address.";
$resultIncorrectEmail = "The e-mail address is not valid.";
$emailFrom = "web@example.com";
$recipientAddress = "unsubscribe@example.com";
$recipientSubject = "UNSUBSCRIBE";
$confirmationFromAddress = "web@example.com";
$confirmationSubject = "You have been unsubscribed";
$confirmationMessageBody = "You will not receive our newsletter any more.";
$unsubscribeURL = "";
$smtpMode = "mail";
$smtpHost = "";
$smtpPort = 25;
$smtpSecure = "";
$smtpAuth = false;
$smtpUsername = "";
$smtpPassword = "";

require __DIR__ . "/email_functions.php";
require __DIR__ . "/inc_captcha.php";

// The notification's subject carries the command word and the address as [u=address], as the program reads them;
// a campaign's unsubscribe link gives both as ?UnsubscribeEmail=address&UnsubscribeWord=word.
$email = trim($_POST["email"] ?? $_GET["UnsubscribeEmail"] ?? "");
$result = "";
if ($_SERVER["REQUEST_METHOD"] == "POST") {
    if ($email == "") {
        $result = $resultEmptyEmail;
    } elseif (!filter_var($email, FILTER_VALIDATE_EMAIL)) {
        $result = $resultIncorrectEmail;
    } elseif (!captcha_ok()) {
        $result = $captchaWrong;
    } else {
        $result = send_email($emailFrom, $recipientAddress, ($_GET["UnsubscribeWord"] ?? $recipientSubject) . " [u=" . $email . "]", $email);
        if ($result == "") {
            $result = $resultSuccess;
            if ($confirmationFromAddress != "") {
                send_email($confirmationFromAddress, $email, $confirmationSubject, $confirmationMessageBody);
            }
        }
    }
}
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
