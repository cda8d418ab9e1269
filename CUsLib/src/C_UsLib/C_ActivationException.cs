/*
 * Wraps an activation error, putting the numeric code in the message and storing code and message
 * in Data.
 */
using System;

namespace C_UsLib
{
	public class C_ActivationException  : Exception
	{
		public C_ActivationException(int code, string message) : base("\"(" + code + ") " + message+ "\"")
		{
            Data.Add("Code", code);
            Data.Add("Message", message);
		}
	}
}
