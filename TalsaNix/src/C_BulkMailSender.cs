/*
 * Sends MIME messages concurrently through a pool of BackgroundWorkers, capped at the configured
 * thread count. SendAsync either creates a worker while the pool is under the cap or waits for an
 * idle one, pumping the UI message loop as it waits. Each worker builds a MailKit SMTP client,
 * makes up to three send attempts and returns a C_BulkMailParameters as its result. On completion
 * that result is raised through OnMessageSent together with the shared cancel flag.
 */
using System.ComponentModel;
using System.Net.Mail;
using System.Windows.Forms;

using System.Globalization;
using System.Threading;
using System;
using System.Collections.Generic;

using MimeKit;
using MailKit;

using SoldeDex;

namespace TalsaNix {
  public class C_BulkMailSender : IDisposable {
    private C_SmtpOptions _smtpOptions;
    private bool _cancel;

    public event SendCompletedEventHandler OnMessageSent;

    private List<BackgroundWorker> _backgroundWorkers = new List<BackgroundWorker>();

    public C_BulkMailSender(C_SmtpOptions smtpOptions) {
      _smtpOptions = smtpOptions;
    }

    public bool Cancel {
      get { return _cancel; }
      set { _cancel = value; }
    }

    /// <summary>
    /// Returns how many pooled workers are running, not a yes/no flag; errors while reading the
    /// list are swallowed and the partial count is returned.
    /// </summary>
    public int IsBusy {
      get {
        int ret = 0;
        try {
          for (int ii = 0; ii < _backgroundWorkers.Count; ii++) {
            try {
              if (_backgroundWorkers[ii].IsBusy) {
                ret++;
              }
            } catch { };
          }
        } catch { }
        return ret;
      }
    }

    public void SendAsync(C_SentMessage sentMessage) {

      BackgroundWorker work = null;
      // Workers are created lazily, so the pool grows one per call until it holds ThreadsCount
      // workers; after that only existing workers are reused.
      if (_backgroundWorkers.Count < _smtpOptions.ThreadsCount) {
        work = new BackgroundWorker();
        work.DoWork += new DoWorkEventHandler(backgroudWorker_DoWork);
        work.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroudWorker_RunWorkerCompleted);
        _backgroundWorkers.Add(work);
      }
      else {
        int wIndex = -1;
        // Spins until a worker is idle. Application.DoEvents lets RunWorkerCompleted run on the UI
        // thread, which is what frees a worker; setting Cancel returns without sending this
        // message.
        while (wIndex < 0) {
          for (int ii = 0; ii < _smtpOptions.ThreadsCount; ii++) {
            if (_cancel) { return; }

            Application.DoEvents();
            if (_backgroundWorkers[ii] != null && !_backgroundWorkers[ii].IsBusy) {
              wIndex = ii;
              work = _backgroundWorkers[wIndex];
              break;
            }
          }
        }
      }

      // The parameters are built here on the calling thread, so they capture this thread's culture
      // and UI culture for the worker to adopt.
      work.RunWorkerAsync(new C_BulkMailParameters(_smtpOptions, sentMessage));
    }

    private void backgroudWorker_DoWork(object sender, DoWorkEventArgs e) {

      var bulkMailParameters = e.Argument as C_BulkMailParameters;
      bool isDebug = FormMain.isDebug;

      // Retries with a growing pause: a failure on attempt 0 sleeps 0 ms, on attempt 1 sleeps 250
      // ms, and on attempt 2 sleeps 500 ms before the loop ends.
      for (int count = 0; count < 3; count++) {
        // Clearing the error first keeps a failure from an earlier attempt from being reported
        // after a later attempt succeeds.
        bulkMailParameters.Exception = null;
        try {

          if (bulkMailParameters != null) {
            Thread.CurrentThread.CurrentCulture = bulkMailParameters.Culture;
            Thread.CurrentThread.CurrentUICulture = bulkMailParameters.CultureUI;
          }

          using (var smtpClient = CreateSmtpClient(bulkMailParameters.SmtpOptions)) {
            if (smtpClient.IsAuthenticated) {

              smtpClient.MessageSent += SmtpClient_MessageSent;

              // In debug mode the client still connects and authenticates, but no message is
              // actually sent.
              if (!isDebug) {
                smtpClient.Send(bulkMailParameters.MailMessage);
              }
            }
            else {
              // An unauthenticated client is reported through Exception; the loop still breaks
              // below, so no retry follows.
              bulkMailParameters.Exception = new InvalidOperationException("SMTP client is not authenticated.");
            }
            try {
              smtpClient.Disconnect(false);
            } catch (Exception) { }
          }
          break;
        } catch (Exception ex) {

          // In debug mode an SmtpProtocolException is not recorded, so Exception stays null and
          // the retry loop stops as if the send had worked.
          if (!(isDebug && ex is MailKit.Net.Smtp.SmtpProtocolException)) {
            bulkMailParameters.Exception = ex;
          }
        } finally {
          // Setting Result on every attempt means the completion handler always sees the state
          // left by the last attempt.
          e.Result = bulkMailParameters;
        }
        if (bulkMailParameters.Exception == null) {
          break;
        }
        Thread.Sleep(250 * count);
      }
    }

    private void SmtpClient_MessageSent(object sender, MessageSentEventArgs e) {
    }

    public static MailKit.Net.Smtp.SmtpClient CreateSmtpClient(C_SmtpOptions smtpOptions) {
      return C_MailKit.CreateSmtpClient(smtpOptions.Host,
                                        smtpOptions.Port,
                                        smtpOptions.EnableSsl,
                                        smtpOptions.UserName,
                                        smtpOptions.Password,
                                        smtpOptions.SslOption,
                                        smtpOptions.Domain);
    }

    /// <summary>
    /// Marks the message with the current cancel flag before raising OnMessageSent; any exception
    /// in a subscriber is swallowed.
    /// </summary>
    private void backgroudWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
      var backgroundWorker = sender as BackgroundWorker;

      try {
        var bulkMailParameters = e.Result as C_BulkMailParameters;
        if (OnMessageSent != null) {
          bulkMailParameters.SentMessage.Canceled = _cancel;
          OnMessageSent(sender, new AsyncCompletedEventArgs(bulkMailParameters.Exception, _cancel, bulkMailParameters.SentMessage));
        }

      } catch { }

      try {
        GC.Collect();
        GC.WaitForPendingFinalizers();
      } catch { } finally {

      }
    }

    /// <summary>
    /// Waits for each busy worker, pumping messages so its completion event is still delivered,
    /// then disposes the worker.
    /// </summary>
    public void Dispose() {
      for (int ii = 0; ii < _backgroundWorkers.Count; ii++) {
        try {
          if (_backgroundWorkers[ii] != null) {
            while (_backgroundWorkers[ii].IsBusy) {
              Application.DoEvents();
            }
            _backgroundWorkers[ii].Dispose();
          }
        } catch { }
      }
    }
  }

  public class C_BulkMailParameters {
    private C_SmtpOptions _smtpOptions;
    private MimeMessage _mailMessage;
    private Exception _exception;
    /// <summary>
    /// These field initializers run on the thread that constructs the object, which is the thread
    /// that calls SendAsync.
    /// </summary>
    private CultureInfo _culture = Thread.CurrentThread.CurrentCulture;
    private CultureInfo _cultureUI = Thread.CurrentThread.CurrentUICulture;
    private C_SentMessage _sentMessage;

    public C_BulkMailParameters(C_SmtpOptions smtpOptions, C_SentMessage sentMessage) {
      _smtpOptions = smtpOptions;
      _sentMessage = sentMessage;
      _mailMessage = sentMessage.MailMessage;
    }

    public CultureInfo Culture {
      get { return _culture; }
      set { _culture = value; }
    }

    public CultureInfo CultureUI {
      get { return _cultureUI; }
      set { _cultureUI = value; }
    }

    public C_SentMessage SentMessage {
      get { return _sentMessage; }
    }

    public C_SmtpOptions SmtpOptions {
      get { return _smtpOptions; }
    }

    public MimeMessage MailMessage {
      get { return _mailMessage; }
    }

    public Exception Exception {
      get { return _exception; }
      set { _exception = value; }
    }
  }
}
