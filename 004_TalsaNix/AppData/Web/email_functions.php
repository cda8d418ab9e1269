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
