/*
 * Appends the object's runtime type name in parentheses to an error message and passes it to the
 * string-only overload.
 */
using System;

namespace NordaLio.MusicServer.Appli.NorvoLio.Common
{
	public class ErrorLog
	{
		
		public ErrorLog()
		{
		}
        
        public static void WriteErrorLog(string error, Object o)
        {
			WriteErrorLog(error + "("+ o.GetType().ToString() + ")" );
	    }
		public static void WriteErrorLog(string error )
		{
        }
    
     }
	
}
