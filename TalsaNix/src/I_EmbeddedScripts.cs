/*
 * Finds [[cs:name]] placeholders in text, compiles each named script's source from a data table
 * into an in-memory assembly, and replaces each placeholder with the string that script returns.
 * EmbeddedScriptsPrepare must run first, because it clears and refills the shared static
 * dictionary of compiled assemblies that EScript_GetResult and InsertScriptResults look up. Before
 * each run, callers set the static campaign row, subscriber row and run-campaign object, which
 * RunEmbeddedScript hands to every script instance. User code is wrapped in a fixed class template
 * before compiling, and compiler error line numbers are shifted so they count from the user's
 * first line. Run failures are returned as Exception lists inside EScriptResult rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Data;
using System.Data.Common;
using System.CodeDom.Compiler;
using System.Reflection;
using System.IO;
using SenderMaticPublic;

namespace TalsaNix
{
	/// <summary>
	/// All state is static, so the compiled scripts and the current context rows are shared by
	/// every caller in the process.
	/// </summary>
	public class I_EmbeddedScripts
	{
		public static DataRow DataRowCampaign
		{
			get
			{
				return _dataRowCampaign;
			}
			set
			{
				_dataRowCampaign = value;
			}
		}
		/// <summary>
		/// Null until a caller sets it; whatever value is current at run time is passed to the
		/// script as its Campaign row.
		/// </summary>
		static DataRow _dataRowCampaign = null;

		public static DataRow DataRowSubscriber
		{
			get
			{
				return _dataRowSubscriber;
			}
			set
			{
				_dataRowSubscriber = value;
			}
		}
		/// <summary>
		/// Passed to the script as its Address row, which the template's SAddress helper reads
		/// from.
		/// </summary>
		static DataRow _dataRowSubscriber = null;

		/// <summary>
		/// Keys are full script names including the "cs:" prefix, for example "cs:Total". Filled
		/// only by EmbeddedScriptsPrepare.
		/// </summary>
		static SortedDictionary<string, Assembly> listOfCompiledScripts = new SortedDictionary<string, Assembly>();
		static C_RunCampaign runCampaign = null;

		public static C_RunCampaign RunCampaign
		{
			get
			{
				return runCampaign;
			}
			set
			{
				runCampaign = value;
			}
		}
		//Don't localizing
		public const string csSriptNamePrefix = "cs:";
		/// <summary>
		/// Matches "[[cs:" followed by one or more word characters or hyphens and then "]]".
		/// "[[cs:Total-2]]" matches, but "[[cs:My Script]]" does not because of the space, and
		/// "[[CS:x]]" does not because matching is case-sensitive.
		/// </summary>
		const string csScriptRegExPatern = @"\[\[cs:(\w|\-)+\]\]";

		public static string csScriptDefaultCode = TalsaNix.Properties.Resources.EmbeddedScriptNewCode;

		/// <summary>
		/// Has three outcomes: the script runs and its text is returned with withoutErrors true;
		/// the script throws and a wrapped error is added; or the name was never compiled and a
		/// "not defined" error is added. A key holding a null assembly gives withoutErrors false
		/// with no exception added.
		/// </summary>
		public static EScriptResult EScript_GetResult(string scriptName)
		{
			EScriptResult result = new EScriptResult();

			if (listOfCompiledScripts.ContainsKey(scriptName))
			{
				if (listOfCompiledScripts[scriptName] != null)
				{
					try
					{
						result.stringResult = RunEmbeddedScript(listOfCompiledScripts[scriptName]);
						result.withoutErrors = true;
					}
					catch (Exception ex)
					{
						result.stringResult = "";
						result.withoutErrors = false;
						string message = ex.Message;
						// Rewrites the internal table names to the words a user sees, so a message
						// about Table_Subscriber reads as Address.
						message = message.Replace("Table_Subscriber", "Address");
						message = message.Replace("Table_Campaign", "Campaign");

						Exception newException = new Exception(string.Format(Properties.Resources.EmbScriptRunError, scriptName) + Environment.NewLine + message);
						result.exceptionListOfSripts.Add(newException);

						return result;
					}
				}
				else
				{
					result.stringResult = "";
					result.withoutErrors = false;
				}
			}
			else
			{
				result.stringResult = "";
				result.withoutErrors = false;
				Exception newException = new Exception(string.Format(Properties.Resources.EmbScriptIsNotDefined, scriptName));
				result.exceptionListOfSripts.Add(newException);
			}

			return result;
		}

		/// <summary>
		/// Scans every exported type for one that implements EmbededScriptTypeDB and has a public
		/// parameterless constructor, creates it and calls RunScript with the current static
		/// context. If several types qualify, the last one's output is returned; if none do, the
		/// result is "".
		/// </summary>
		static string RunEmbeddedScript(Assembly script)
		{
			string resultCode = "";
			string resultMessage = "";

			foreach (Type t in script.GetExportedTypes())
			{
				foreach (Type i in t.GetInterfaces())
				{
					if (i == typeof(EmbeddedScriptInterface.EmbededScriptTypeDB))
					{
						ConstructorInfo constructor = t.GetConstructor(System.Type.EmptyTypes);
						if (constructor != null && constructor.IsPublic)
						{
							EmbeddedScriptInterface.EmbededScriptTypeDB scriptInstance = constructor.Invoke(null) as EmbeddedScriptInterface.EmbededScriptTypeDB;
							if (scriptInstance != null)
							{
								scriptInstance.RunScript(DataRowCampaign, DataRowSubscriber, RunCampaign, out resultMessage);
								resultCode = resultMessage;
							}
						}
					}
				}
			}

			return resultCode;
		}

		static CompilerResults CompileCode(string code)
		{
			// Compiles to an in-memory assembly rather than an executable. Referencing the
			// executing assembly lets script code use the types it defines alongside System,
			// System.Data and System.Xml.
			Microsoft.CSharp.CSharpCodeProvider provider = new Microsoft.CSharp.CSharpCodeProvider();
			System.CodeDom.Compiler.CompilerParameters parms = new System.CodeDom.Compiler.CompilerParameters();

			parms.GenerateExecutable = false;
			parms.GenerateInMemory = true;
			parms.ReferencedAssemblies.Add(Assembly.GetExecutingAssembly().Location);
			parms.ReferencedAssemblies.Add("System.dll");
			parms.ReferencedAssemblies.Add("System.Data.dll");
			parms.ReferencedAssemblies.Add("System.Xml.dll");

			CompilerResults results = provider.CompileAssemblyFromSource(parms, code);

			//Correcting of script ERROR line
			int firstCodeLine = 0;
			int i = 0;
			foreach(var line in  code.Split(new string[] { "\r\n" }, System.StringSplitOptions.None))
			{
				if (line.Contains("[[BeginOfUserCode]]"))
				{
					firstCodeLine = i + 1;
					break;
				}
				i = i + 1;
			}
			
			// All entries in Errors are shifted, warnings included, but only when at least one
			// real error exists.
			if (results.Errors.HasErrors)
				foreach (CompilerError e in results.Errors)
					e.Line = e.Line - firstCodeLine;

			return results;
		}

		/// <summary>
		/// Returns the distinct placeholder names found, with brackets stripped and sorted, so "x
		/// [[cs:B]] [[cs:A]] [[cs:B]]" gives ["cs:A", "cs:B"]. Null input gives an empty list, and
		/// any exception is swallowed, returning whatever had been collected.
		/// </summary>
		public static List<string> GetListOfEmbeddedScriptsInString(string inputString)
		{
			List<string> listResult = new List<string>();

			try
			{
				if (inputString != null)
				{
					string foundCandidate = "";

					Regex regs = new Regex(csScriptRegExPatern);
					foreach (Match matchItem in regs.Matches(inputString))
					{
						foundCandidate = matchItem.ToString();
						foundCandidate = foundCandidate.Replace("[", "");
						foundCandidate = foundCandidate.Replace("]", "");
						if (!listResult.Contains(foundCandidate))
						{
							listResult.Add(foundCandidate);
						}
					}
					listResult.Sort();
				}
			}
			catch { }

			return listResult;
		}

		/// <summary>
		/// Merges the names from subject, plain text and HTML into one sorted list without
		/// duplicates; any of the three may be null.
		/// </summary>
		public static List<string> GetListOfEmbeddedScriptsInEmail(string subject, string plainText, string sourceHTML)
		{
			List<string> listResult = new List<string>();
			List<string> listUniqueEmbScripts = new List<string>();

			try
			{
				listResult = GetListOfEmbeddedScriptsInString(subject);
				foreach (string itemEmbScriptLongName in listResult)
				{
					if (!listUniqueEmbScripts.Contains(itemEmbScriptLongName))
					{
						listUniqueEmbScripts.Add(itemEmbScriptLongName);
					}
				}

				listResult = GetListOfEmbeddedScriptsInString(plainText);
				foreach (string itemEmbScriptLongName in listResult)
				{
					if (!listUniqueEmbScripts.Contains(itemEmbScriptLongName))
					{
						listUniqueEmbScripts.Add(itemEmbScriptLongName);
					}
				}

				listResult = GetListOfEmbeddedScriptsInString(sourceHTML);
				foreach (string itemEmbScriptLongName in listResult)
				{
					if (!listUniqueEmbScripts.Contains(itemEmbScriptLongName))
					{
						listUniqueEmbScripts.Add(itemEmbScriptLongName);
					}
				}
				listUniqueEmbScripts.Sort();
			}
			catch { }

			return listUniqueEmbScripts;
		}


		/// <summary>
		/// Produces the inverse of GetListOfEmbeddedScriptsInString, for example ["cs:A","cs:B"]
		/// becomes "[[cs:A]] [[cs:B]] " with a trailing space. An empty list gives "".
		/// </summary>
		public static string SaveListOfEmbeddedScriptsToString(List<string> listOfEmbeddedScripts)
		{
			string result = "";

			foreach (string itemEmbScriptLongName in listOfEmbeddedScripts)
			{
				result = result + "[[" + itemEmbScriptLongName + "]] ";
			}

			if (result.Length > 0)
			{
				result = result ?? "";
			}

			return result;
		}



		/// <summary>
		/// Wraps the user's code as the body of RunScript in a class CsScript. That code runs after
		/// result, the context rows and the variables are assigned, and it sets result to choose
		/// the replacement text. It can call SAddress("Address_X") to read column "Subs_X" and
		/// SCampaign("Campaign_X") to read "Camp_X"; a missing column yields "". It can also run
		/// processes, set variables and add attachments.
		/// </summary>
		static string PrepareFullScriptSourceCode(string shortSourceCode)
		{
			return @"
using System; 

using System.Text; 
using System.Collections.Generic; 
using System.Data; 
using System.Data.Common; 
using System.IO; 
using System.Diagnostics; 
using SenderMaticPublic;

namespace EmbeddedScriptInterface 
{ 
    public class CsScript : EmbeddedScriptInterface.EmbededScriptTypeDB 
    { 
        DataRow _drCampaign = null; 
        DataRow _drAddress = null;
        System.Collections.Generic.SortedList<String, SenderMaticPublic.C_RunCampaign.C_Variable> _variables = new System.Collections.Generic.SortedList<String, SenderMaticPublic.C_RunCampaign.C_Variable>();
        SenderMaticPublic.C_RunCampaign _runCampaign = null;

        private string SAddress(string fieldName)
        { 
          String result = """";

          try
          {
            String prefix = ""Address_"";
            if (fieldName.StartsWith(prefix, StringComparison.CurrentCultureIgnoreCase))
            {
                fieldName = fieldName.Remove(0, prefix.Length);
                fieldName = ""Subs_"" + fieldName;
            }

             result = _drAddress[fieldName].ToString();
          }
          catch {}

          return result;
        } 
          
        private string SCampaign(string fieldName)
        { 
          String result = """";

          try
          {
            String prefix = ""Campaign_"";
            if (fieldName.StartsWith(prefix, StringComparison.CurrentCultureIgnoreCase))
            {
                fieldName = fieldName.Remove(0, prefix.Length);
                fieldName = ""Camp_"" + fieldName;
            }

             result = _drCampaign[fieldName].ToString();
          }
          catch {}

          return result;
        } 

        public System.Collections.Generic.SortedList<String, SenderMaticPublic.C_RunCampaign.C_Variable> Variables
        {
           get {return _variables;}
        }

        public SenderMaticPublic.C_RunCampaign RunCampaign
        {
           get {return _runCampaign;}
        }

        public void Run(String command)
        {
           Run(command, null);
        }

        public void SetVariable(String variableName, Object value)
        {
           _runCampaign.SetVariable(variableName, value);
        }

        public void SetVariable(String variableName, Object value, String format)
        {
           _runCampaign.SetVariable(variableName, value, format);
        }

        public Object GetVariable(String variableName)
        {
           return _runCampaign.GetVariable(variableName);
        }

        public void Attach(String path)
        {
           path = Path.GetFullPath(path);
           _runCampaign.DynamicAttachments.Add(path);
        }

        public void Run(String command, String parameters)
        {
           ProcessStartInfo cmdsi = new ProcessStartInfo(command);
           cmdsi.Arguments = parameters;

           Process cmd = Process.Start(cmdsi);
           cmd.WaitForExit();    
        }
          
        public void RunScript(DataRow Campaign, DataRow Address, C_RunCampaign runCampaign, out string result) 
        { 
          result = """";
          _variables = runCampaign.Variables;
          _drCampaign = Campaign; 
          _drAddress = Address;
          _runCampaign = runCampaign;

          //[[BeginOfUserCode]]
          [[script_code]]
        } 
    } 
}
".Replace("[[script_code]]", shortSourceCode);
		}  //PrepareFullScriptSourceCode END

		public static bool VerifyExistenceOfScript(string scriptName)
		{

			return true;
		}

		/// <summary>
		/// Compiles purely to report errors, with line numbers relative to the user's code; the
		/// resulting assembly is not stored, so this does not affect listOfCompiledScripts.
		/// </summary>
		public static CompilerErrorCollection VerifySyntaxOfSourceCode(string shortSourceCode)
		{
			string code = PrepareFullScriptSourceCode(shortSourceCode);

			CompilerResults results = CompileCode(code);

			return results.Errors;
		}


		/// <summary>
		/// Normalizes a name by removing a leading "cs:" in any case and all spaces, then adding
		/// the lowercase prefix: "CS:My Script" becomes "cs:MyScript". Other characters are kept,
		/// so the result can still fail IsScriptNameCorrect.
		/// </summary>
		public static string ScriptNameCorrecting(string scriptName)
		{
			if (scriptName.IndexOf(csSriptNamePrefix, 0, System.StringComparison.OrdinalIgnoreCase) == 0)
				scriptName = scriptName.Remove(0, csSriptNamePrefix.Length);

			scriptName = scriptName.Replace(" ", "");

			return csSriptNamePrefix + scriptName;
		}

		/// <summary>
		/// Wraps the name in brackets and tests it against the placeholder pattern: "cs:Total-2"
		/// passes and "cs:My Script" fails.
		/// </summary>
		public static bool IsScriptNameCorrect(string scriptName)
		{
			Regex regs = new Regex(csScriptRegExPatern);

			if (regs.IsMatch("[[" + scriptName + "]]"))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public static string GetNewEmbeddedScriptName()
		{
			string scriptName = "";

			// Tries suffixes 1 to 99 and stops at the first name not found in the Set_Name column.
			// If all are taken, the name with suffix 99 is returned anyway.
			for (int i = 1; i < 100; i++)
			{
				scriptName = csSriptNamePrefix + Properties.Resources.EmbeddedScriptNewScriptName + i.ToString();
				if (Program.FormMain.bindingSourceEmbeddedScript.Find("Set_Name", scriptName) == -1)
				{
					break;
				}
			}

			return scriptName;
		}

		/// <summary>
		/// Replaces each placeholder in the text with its script's output. A placeholder whose
		/// script fails is left in the text unchanged, and its errors are appended. Null or empty
		/// input returns a fresh EScriptResult without running anything.
		/// </summary>
		public static EScriptResult InsertScriptResults(string sourceText)
		{
			EScriptResult result = new EScriptResult();
			if (string.IsNullOrEmpty(sourceText))
				return result;

			List<string> bodyEmbeddedScripts = GetListOfEmbeddedScriptsInString(sourceText);

			EScriptResult partResult;
			string convertedString = sourceText;
			foreach (string itemEmbScript in bodyEmbeddedScripts)
			{
				partResult = EScript_GetResult(itemEmbScript);
				if (partResult.withoutErrors)
					convertedString = convertedString.Replace("[[" + itemEmbScript + "]]", partResult.stringResult);
				else
				{
					// withoutErrors is only ever set to false here; on full success it keeps
					// whatever value EScriptResult starts with.
					result.withoutErrors = false;
					result.exceptionListOfSripts.AddRange(partResult.exceptionListOfSripts);
				}
			}
			result.stringResult = convertedString;

			return result;

		}

		/// <summary>
		/// Clears all previously compiled scripts first, so only the names passed in this call can
		/// run afterwards. Names must be unique, because a repeated name would make the dictionary
		/// Add throw.
		/// </summary>
		public static List<Exception> EmbeddedScriptsPrepare(List<string> scriptNames, DataTable tableEmbeddedScriptSourceCodes)
		{
			listOfCompiledScripts.Clear();
			List<Exception> resultExceptions = new List<Exception>();
			DataRow rowEmbeddedScript = null;
			string scriptSourceCode = "";

			CompilerResults compileResult = null;

			foreach (var scriptName in scriptNames)
			{
				rowEmbeddedScript = null;
				foreach (DataRow itemRow in tableEmbeddedScriptSourceCodes.Rows)
				{
					// Uses the first row that is not deleted and whose Set_Name equals the name
					// exactly, with case-sensitive comparison.
					if ((itemRow.RowState != DataRowState.Deleted) && (itemRow["Set_Name"].ToString() == scriptName))
					{
						rowEmbeddedScript = itemRow;
						break;
					}
				}

				if (rowEmbeddedScript != null)
				{
					scriptSourceCode = rowEmbeddedScript["Set_Value"].ToString();
					if (!string.IsNullOrEmpty(scriptSourceCode))
					{
						scriptSourceCode = PrepareFullScriptSourceCode(scriptSourceCode);
						compileResult = CompileCode(scriptSourceCode);

						if (compileResult.Errors.HasErrors)
						{
							// Only a summary message is recorded here; the individual compiler
							// errors are not included, and VerifySyntaxOfSourceCode is where they
							// are reported.
							var ex = new Exception(string.Format(Properties.Resources.EmbScriptCompileError, scriptName));
							resultExceptions.Add(ex);
						}
						else
						{
							listOfCompiledScripts.Add(scriptName, compileResult.CompiledAssembly);
						}
					}
					else
					{
						var ex = new Exception(string.Format(Properties.Resources.EmbScriptWithoutSC, scriptName));
						resultExceptions.Add(ex);
					}
				}
				else
				{
					// A missing row and an empty source both produce the same "without source
					// code" error.
					var ex = new Exception(string.Format(Properties.Resources.EmbScriptWithoutSC, scriptName));
					resultExceptions.Add(ex);
				}
			}

			return resultExceptions;
		}


	}
}
