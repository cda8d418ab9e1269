/*
 * Runs an external spam checker on one .eml file and turns its standard output into a parsed
 * result. RunTest picks an argument template by mode, fills in the .eml path and two temporary
 * file paths, starts the checker with standard output redirected, reads all of it, and passes the
 * text to the nested result class. The result constructor first trims the text by result type with
 * Parse, then isolates the status header block with ParseStatus. From that block it reads the spam
 * flag, score, required score, test list and trailing info, and from the "Content analysis
 * details" section it builds a details table and a summary. The only state kept between calls is
 * the checker path given at construction.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;

namespace TalsaNix
{
    /// <summary>
    /// Runs an external spam checker on an .eml file and parses the X-Spam-Status header from its
    /// standard output.
    /// </summary>
    public class C_AntispamTest
    {
        #region Public constants

        /// <summary>
        /// NONE makes RunTest return before any process starts. LOCAL and ONLINE each select their
        /// own argument template from resources, and any other value falls back to the local
        /// template.
        /// </summary>
        public enum AntispamTestModeEnum
        {
            NONE,
            LOCAL,
            ONLINE
        }

        /// <summary>
        /// Parse only tells Full apart from the rest: HeadOnly and TestResultOnly are trimmed in
        /// the same way.
        /// </summary>
        public enum TestResultTypeEnum
        {
            Full,
            HeadOnly,
            TestResultOnly
        }

        #endregion Public constants

        #region Private members

        /// <summary>
        /// The checker executable. RunTest checks that it exists on every call and uses its folder
        /// as the process working directory.
        /// </summary>
        private string _exePath;
        #endregion Private members

        #region Class C_AntispamTestResult

        /// <summary>
        /// All fields are set in the constructor and exposed through read-only properties, so a
        /// result does not change after it is built.
        /// </summary>
        public class C_AntispamTestResult
        {
            #region Private data
            private bool _isSpam;
            private decimal _score;
            private decimal _required;
            private string _tests = string.Empty;
            private string _details = string.Empty;
            private string _content = string.Empty;
            /// <summary>
            /// Built from the lines after the second blank line of the details section, each
            /// followed by one space.
            /// </summary>
            private string _summary = string.Empty;
            /// <summary>
            /// The status text that follows the test list, trimmed. It stays empty when no space
            /// follows "tests=".
            /// </summary>
            private string _info = string.Empty;
            /// <summary>
            /// Stays null when the output has no details section. Its three columns are added
            /// without a type.
            /// </summary>
            private DataTable _tableDetails;
            #endregion Private data

            #region Constructors

            /// <summary>
            /// Parsing errors are swallowed, so a bad output leaves defaults behind: not spam,
            /// score and required at 0, and empty texts.
            /// </summary>
            public C_AntispamTestResult(string content, TestResultTypeEnum testResultType)
            {
                try
                {
                    // With Full the content is the whole checker output, and with the other types
                    // it is cut down as described on Parse.
                    _content = Parse(testResultType, content);

                    if (string.IsNullOrEmpty(_content) == false)
                    {
                        string strStatus = ParseStatus(_content);

                        if (strStatus != null)
                        {
                            // Removing every kind of line break joins the header's continuation
                            // lines into one string before the key lookups run.
                            strStatus = strStatus.Replace("\r\n", "").Replace("\n", "").Replace("\r", "");
                        }

                        // The spam flag is true unless the status reads exactly "no"; a missing
                        // value defaults to "yes".
                        _isSpam = Global_FunLib.GetValueFromString(strStatus, "X-Spam-Status: ", ",", "yes").ToLower() != "no";

                        // Both '.' and ',' are mapped to the current culture's decimal separator
                        // before parsing, so "5.2" parses the same under any culture. A failed
                        // parse leaves 0.
                        string decimalSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

                        decimal.TryParse(Global_FunLib.GetValueFromString(strStatus, "score=", " ", "-1").Replace(".", decimalSeparator).Replace(",", decimalSeparator), out _score);
                        decimal.TryParse(Global_FunLib.GetValueFromString(strStatus, "required=", " ", "-1").Replace(".", decimalSeparator).Replace(",", decimalSeparator), out _required);

                        _tests = "";
                        // The search for the key ignores case under the current culture.
                        int idxTests = strStatus.IndexOf("tests=", StringComparison.CurrentCultureIgnoreCase);
                        string strTests;
                        if (idxTests >= 0)
                        {
                            strTests = strStatus;
                            int index = strStatus.Length;
                            // This finds the first space at or after "tests=". Because the key
                            // itself holds no space, a found space always lies past idxTests, and
                            // -1 sends control to the else branch.
                            int idxSpace = strStatus.IndexOf(" ", idxTests);
                            if (idxSpace > idxTests)
                            {
                                index = idxSpace;
                                // The scan goes back from the first space after "tests=" and stops
                                // at a ',' or a '\r'. A '\r' marks where the test list ends and
                                // the trailing info text begins.
                                for (int i = idxSpace; i >= 0; i--)
                                {
                                    if (strStatus[i] == ',')
                                    {
                                        break;
                                    }
                                    else if (strStatus[i] == '\r')
                                    {
                                        index = i;
                                        break;
                                    }
                                }

                                // Worked example: for "X-Spam-Status: Yes, score=5.2 required=5.0
                                // tests=A,B autolearn=no", the backward scan starts at the space
                                // before "autolearn" and stops at the comma between A and B. Index
                                // therefore stays at that space, strTests is "tests=A,B" and _info
                                // becomes "autolearn=no".
                                strTests = strStatus.Substring(idxTests, index - idxTests);
                                _info = strStatus.Substring(index);
                                if (_info != null) _info = _info.Trim();
                                // The comma-separated test names become one name per line.
                                _tests = Global_FunLib.GetValueFromString(strTests, "tests=", "\t", "").Replace("\r\n", "").Replace(",", "\r\n");
                            }
                            else
                            {
                                // With no space after the key, the test list runs to the end of
                                // the status text and _info keeps its empty default.
                                _tests = Global_FunLib.GetValueFromString(strStatus, "tests=", "\t", "").Replace("\r\n", "").Replace(",", "\r\n");
                            }

                        }

                        // The marker is matched against the trimmed content, not the status block,
                        // so with a trimmed result type the section is found only if it comes
                        // before the cut.
                        _details = Global_FunLib.GetValueFromString(_content, "Content analysis details:  ", "\t", "");
                        if (string.IsNullOrEmpty(_details) == false)
                        {
                            // StringSplitOptions.None keeps empty entries. Those empty entries are
                            // the blank lines the loop below uses as section markers. Splitting on
                            // both CRLF and LF handles either line ending.
                            string[] aDetails = _details.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);

                            // The table is created only when a details section exists, so
                            // TableDetails is null otherwise.
                            _tableDetails = new DataTable("Table_Details");
                            _tableDetails.Columns.Add("Score");
                            _tableDetails.Columns.Add("Test");
                            _tableDetails.Columns.Add("Detail");
                            bool procDetail = false;
                            bool procDetailSummary = false;
                            string detail = String.Empty;
                            // A test's row is written only once the next test starts or the
                            // section closes. Until then lastScore, code and description hold that
                            // pending test.
                            decimal score = 0, lastScore = 0;
                            string code = string.Empty;
                            string description = string.Empty;
                            // A blank line toggles detail mode. Lines between the first two blanks
                            // are table rows, and everything after the second blank goes into the
                            // summary.
                            foreach (string s in aDetails)
                            {
                                // This check runs before the blank-line toggle below, so the
                                // second blank line itself is not added. Summary collection starts
                                // on the line after it.
                                if (procDetailSummary)
                                {
                                    _summary += s + " ";
                                }

                                if (procDetail)
                                {
                                    try
                                    {
                                        // A line whose first four characters parse as a number
                                        // starts a new test. Other lines continue the description
                                        // from column 27. Lines that are too short throw and are
                                        // skipped.
                                        if (decimal.TryParse(s.Substring(0, 4).Trim().Replace(".", decimalSeparator).Replace(",", decimalSeparator), out score))
                                        {
                                            // Detail is empty only until the first numbered line,
                                            // so no row is added for the text before it. Header
                                            // lines before that point also pass through the else
                                            // branch, but ParseDetailLine then overwrites
                                            // description.
                                            if (string.IsNullOrEmpty(detail) == false)
                                            {
                                                // The previous test is stored with its own score
                                                // before lastScore is overwritten.
                                                AddRow(lastScore, code, description);
                                            }

                                            lastScore = score;
                                            detail = s;
                                            ParseDetailLine(ref code, ref description, detail);
                                        }
                                        else
                                        {
                                            // Continuation text is appended with no separator. A
                                            // line of 27 spaces followed by "continued" adds
                                            // "continued" right after the earlier text.
                                            description += s.Substring(27);
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }

                                // Only a truly empty string counts as a section marker, so lines
                                // made only of spaces do not toggle detail mode.
                                if (s == "")
                                {
                                    if (procDetail)
                                    {
                                        // The closing blank line writes out the last pending test,
                                        // which no later numbered line would flush.
                                        AddRow(lastScore, code, description);
                                        procDetailSummary = true;
                                    }
                                    procDetail = !procDetail;
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Appends one row for a finished test. It needs _tableDetails to exist, and the
            /// constructor only calls it after creating the table.
            /// </summary>
            private void AddRow(decimal score, string code, string description)
            {
                DataRow drRow = _tableDetails.NewRow();
                drRow["Score"] = score;
                drRow["Test"] = code;
                drRow["Detail"] = description;
                _tableDetails.Rows.Add(drRow);
            }

            /// <summary>
            /// The test code starts at column 5 and spans 23 characters, or up to the first space
            /// if that is later. The remainder is the description.
            /// </summary>
            private static void ParseDetailLine(ref string code, ref string description, string s)
            {
                // Worked example: in " 1.2 RULE_NAME" followed by padding and "Description", the
                // first space from column 5 is at 14. Since 14 - 5 = 9 is not more than 23, len
                // stays 23, code is "RULE_NAME" and the description starts at column 28. A
                // 26-character name would raise len to 26. A line shorter than 28 characters makes
                // Substring throw, and the caller's catch skips that line.
                int len = 23;
                string str = s;
                for (int idx = 5; idx < str.Length; idx++)
                {
                    try
                    {
                        if (str[idx] == ' ')
                        {
                            if ((idx - 5) > 23)
                            {
                                len = idx - 5;
                            }
                            break;
                        }
                    }
                    catch { }
                }
                code = str.Substring(5, len).Trim();
                description = str.Substring(len + 5).Trim();
            }
            #endregion

            #region Properties

            /// <summary>
            /// Null when the output had no details section.
            /// </summary>
            public DataTable TableDetails
            {
                get
                {
                    return _tableDetails;
                }
            }

            /// <summary>
            /// Lines are joined with single spaces, and the text ends with a trailing space.
            /// </summary>
            public string Summary
            {
                get
                {
                    return _summary;
                }
            }

            /// <summary>
            /// Zero when the score could not be parsed.
            /// </summary>
            public decimal Score
            {
                get
                {
                    return _score;
                }
            }
            public decimal Required
            {
                get
                {
                    return _required;
                }
            }

            /// <summary>
            /// One test name per line, separated by CRLF.
            /// </summary>
            public string Tests
            {
                get
                {
                    return _tests;
                }
            }

            /// <summary>
            /// The checker output after Parse has trimmed it for the requested result type.
            /// </summary>
            public string Content
            {
                get
                {
                    return _content;
                }
            }

            public string Details
            {
                get
                {
                    return _details;
                }
            }

            public string Info
            {
                get
                {
                    return _info;
                }
            }
            #endregion

            #region Functions
            /// <summary>
            /// The text is built from resource format strings. Spam flag, score and required always
            /// appear, and the tests, info and details sections are added only when not empty, each
            /// after a blank line. Decimal values are formatted with the current culture.
            /// </summary>
            public override string ToString()
            {
                string strResult = string.Empty;

                if (_isSpam)
                {
                    strResult += string.Format(Properties.Resources.AntispamIsSpam, Properties.Resources.AntispamIsSpamYes) + "\r\n";
                }
                else
                {
                    strResult += string.Format(Properties.Resources.AntispamIsSpam, Properties.Resources.AntispamIsSpamNo) + "\r\n";
                }
                strResult += string.Format(Properties.Resources.AntispamScore, _score) + "\r\n";
                strResult += string.Format(Properties.Resources.AntispamRequired, _required) + "\r\n";
                if (string.IsNullOrEmpty(_tests) == false)
                {
                    strResult += "\r\n";
                    strResult += string.Format(Properties.Resources.AntispamTests, _tests) + "\r\n";
                }
                if (string.IsNullOrEmpty(_info) == false)
                {
                    strResult += "\r\n";
                    strResult += _info + "\r\n";
                }
                if (string.IsNullOrEmpty(_details) == false)
                {
                    strResult += "\r\n";
                    strResult += string.Format(Properties.Resources.AntispamDetails, _details) + "\r\n";
                }

                return strResult;

            }

            /// <summary>
            /// For non-Full results, output is cut just before "x-spam-type=original" and the last
            /// two line breaks are removed. Without that marker, output is cut at the first blank
            /// line, which leaves just the headers.
            /// </summary>
            public static string Parse(TestResultTypeEnum testResultType, string result)
            {
                // The marker match ignores case under the current culture.
                string strType = "x-spam-type=original";

                if (testResultType != TestResultTypeEnum.Full)
                {
                    int startIndex = result.IndexOf(strType, StringComparison.CurrentCultureIgnoreCase);

                    if (startIndex >= 0)
                    {
                        result = result.Substring(0, startIndex);
                        // Each pass drops the last CRLF and everything after it.
                        // "H1\r\nH2\r\n\r\n" becomes "H1\r\nH2\r\n" after the first pass and
                        // "H1\r\nH2" after the second. If fewer breaks remain, the extra pass does
                        // nothing.
                        for (int i = 0; i < 2; i++)
                        {
                            int idx = result.LastIndexOf("\r\n");
                            if (idx >= 0)
                            {
                                result = result.Substring(0, idx);
                            }
                        }
                    }
                    else
                    {
                        // The first CRLF CRLF pair ends the header block, so only the headers
                        // remain. Output with no blank line comes back unchanged.
                        int startIndexResult = result.IndexOf("\r\n\r\n");
                        if (startIndexResult >= 0)
                        {
                            result = result.Substring(0, startIndexResult);
                        }

                    }
                }

                // For Full the output is returned exactly as read.
                return result;
            }

            /// <summary>
            /// Collects the X-Spam-Status header and its tab-indented continuation lines, with the
            /// leading tab removed, and stops at the next unindented line. Returns an empty string
            /// if the header is absent.
            /// </summary>
            public static string ParseStatus(string result)
            {
                // Only CRLF splits lines here, so output that uses bare LF arrives as a single
                // line.
                string[] aLines = result.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                string details = string.Empty;
                bool toProcess = false;
                foreach (var s in aLines)
                {
                    // The marker may appear anywhere in a line and in any case. A second matching
                    // line later on also keeps collection going.
                    if (s.IndexOf("X-Spam-Status:", StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        toProcess = true;
                    }
                    else if (s.StartsWith("\t") == false)
                    {
                        // The first unindented line after the header ends the block.
                        if (toProcess)
                            break;

                    }

                    if (toProcess)
                    {
                        if (s.StartsWith("\t") == false)
                        {
                            details += s + "\r\n";
                        }
                        else
                        {
                            // Exactly one leading tab is removed from continuation lines. Every
                            // collected line ends in CRLF, and the constructor removes these
                            // again.
                            details += s.Substring(1) + "\r\n";
                        }

                    }

                }



                return details;
            }
            #endregion
        }

        #endregion Class C_AntispamTestResult

        #region Constructors

        /// <summary>
        /// Only the path is stored. Whether it exists is checked later, on each RunTest call.
        /// </summary>
        public C_AntispamTest(string exePath)
        {
            _exePath = exePath;
        }

        #endregion Constructors

        /// <summary>
        /// Returns null when the mode is NONE or the checker executable is missing. Empty checker
        /// output throws.
        /// </summary>
        public C_AntispamTestResult RunTest(  string emlFilePath, AntispamTestModeEnum antispamTestMode = AntispamTestModeEnum.LOCAL, TestResultTypeEnum testResultType=TestResultTypeEnum.TestResultOnly)
        {
            C_AntispamTestResult result = null;

            if (antispamTestMode == AntispamTestModeEnum.NONE)
            {
                return result;
            }

            if (File.Exists(_exePath) == false)
            {
                return result;
            }
            string sResult = string.Empty;

            try
            {

                string testFilePath = emlFilePath;
                // Temporary output and debug files sit next to the .eml file and are deleted both
                // before the run and after it.
                string outputFilePath = Path.GetDirectoryName(emlFilePath) + "\\" + Path.GetFileNameWithoutExtension( emlFilePath) + "_output.tmp";
                string debugFilePath = Path.GetDirectoryName(emlFilePath) + "\\" + Path.GetFileNameWithoutExtension( emlFilePath) + "_debug.tmp"; ;

                string strParams = "";
                switch (antispamTestMode)
                {
                    case AntispamTestModeEnum.LOCAL:
                        strParams = Properties.Resources.AntispamLocalTestParams;

                        break;

                    case AntispamTestModeEnum.ONLINE:
                        strParams = Properties.Resources.AntispamOnlineTestParams;

                        break;

                    default:
                        strParams = Properties.Resources.AntispamLocalTestParams;
                        break;

                }
                // The template's placeholders 0, 1 and 2 get the .eml path, the output path and
                // the debug path. Which of them the checker actually receives depends on the
                // resource text.
                strParams = string.Format(strParams,
                    testFilePath,
                    outputFilePath,
                    debugFilePath
                    );

                // Leftovers from an earlier run are deleted first, so any file found after the run
                // comes from this run.
                if (File.Exists(outputFilePath)) File.Delete(outputFilePath);

                if (File.Exists(debugFilePath)) File.Delete(debugFilePath);
                Process antispamProcess;
                ProcessStartInfo startInfo = new ProcessStartInfo(_exePath, strParams);
                // Relative paths in the arguments resolve against the checker's folder, not the
                // caller's current directory.
                startInfo.WorkingDirectory = Path.GetDirectoryName(_exePath);
                startInfo.ErrorDialog = true;
                startInfo.CreateNoWindow = true;
                // Output redirection with Process requires UseShellExecute to be false.
                startInfo.UseShellExecute = false;
                startInfo.RedirectStandardOutput = true;
                antispamProcess = Process.Start(startInfo);
                antispamProcess.EnableRaisingEvents = true;

                // Standard output is read to the end before WaitForExit. Waiting first could block
                // if the output pipe fills up.
                using (StreamReader sOut = antispamProcess.StandardOutput)
                {
                    // ReadToEnd returns only when the checker closes its standard output, so this
                    // call blocks for the length of the check.
                    sResult = sOut.ReadToEnd();
                    if (string.IsNullOrEmpty(sResult))
                    {
                        // The error message is formatted with the checker's folder, not the .eml
                        // path.
                        throw new Exception(string.Format(Properties.Resources.AntispamError, Path.GetDirectoryName(_exePath)));
                    }
                    // The result is parsed before the process has been waited on. Parsing problems
                    // never reach here, because the constructor swallows them.
                    result = new C_AntispamTestResult(sResult, testResultType);
                }

                // This waits for the process to exit fully before its temporary files are handled.
                antispamProcess.WaitForExit();

                // Failures when deleting either temporary file are ignored, so cleanup cannot
                // replace a result that was already parsed.
                if (File.Exists(outputFilePath))
                {
                    string outputFileContent = File.ReadAllText(outputFilePath);
                    try { File.Delete(outputFilePath); } catch { }
                }

                if (File.Exists(debugFilePath))
                {
                    try
                    {
                        File.Delete(debugFilePath);
                    }
                    catch { };
                }
            }

            catch(Exception)
            {
                // Errors from starting the process, reading its output or the empty-output check
                // reach the caller unchanged.
                throw;
            }

            return result;
        }

    }
}
