<?php
$pageTitle = "Newsletter";
$pageLogoURL = "";
$backText = "Back to the website";
$backURL = "https://www.example.com/";
$pageSubmitText = "Subscribe";
$pageDescription = "Enter your e-mail address to receive our newsletter.";
$resultSuccess = "Thank you, your address has been subscribed.";
$resultEmptyEmail = "Please enter your e-mail address.";
$resultIncorrectEmail = "The e-mail address is not valid.";
$emailFrom = "web@example.com";
$recipientAddress = "subscribe@example.com";
$recipientSubject = "SUBSCRIBE";
$confirmationFromAddress = "web@example.com";
$confirmationSubject = "Your subscription";
$confirmationMessageBody = "Thank you for subscribing to our newsletter.";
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

// The notification's subject carries the command word and the address as [u=address], as the program reads them.
$email = trim($_POST["email"] ?? "");
$result = "";
if ($_SERVER["REQUEST_METHOD"] == "POST") {
    $result = address_error($email);
    if ($result == "") {
        $result = send_email($emailFrom, $recipientAddress, $recipientSubject . " [u=" . $email . "]", $email);
        if ($result == "") {
            $result = $resultSuccess;
            if ($confirmationFromAddress != "") {
                $body = $confirmationMessageBody;
                if ($unsubscribeURL != "") {
                    $body .= "\r\n\r\n" . $unsubscribeURL . "?UnsubscribeEmail=" . urlencode($email);
                }
                send_email($confirmationFromAddress, $email, $confirmationSubject, $body);
            }
        }
    }
}
show_page($result, $email);
