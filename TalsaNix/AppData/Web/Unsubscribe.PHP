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
    $result = address_error($email);
    if ($result == "") {
        $result = send_email($emailFrom, $recipientAddress, ($_GET["UnsubscribeWord"] ?? $recipientSubject) . " [u=" . $email . "]", $email);
        if ($result == "") {
            $result = $resultSuccess;
            if ($confirmationFromAddress != "") {
                send_email($confirmationFromAddress, $email, $confirmationSubject, $confirmationMessageBody);
            }
        }
    }
}
show_page($result, $email);
