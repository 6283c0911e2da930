/*
 * Splits a message into header/value pairs: each header runs from the end of the previous line to
 * the next colon, and its value from there to the next CRLF, both trimmed. GetValue(string)
 * returns the first pair whose header matches case-insensitively, or an empty string when none
 * does, so duplicates after the first are never read.
 */
using System;
using System.Collections;

namespace McPccdService
{
	/// <summary>
	/// TextParser の概要の説明です。
	/// </summary>
	internal class TextParser
	{
		private struct ParseInfo{
			public string Header;
			public string Value;

			public ParseInfo(string header, string value){
				Header	= header;
				Value	= value;
			}
		}

		private ArrayList ParseInfoArray;

		public TextParser()
		{
			ParseInfoArray = new ArrayList();
		}

		public TextParser(string text)
		{
			ParseInfoArray = new ArrayList();

			ParseText(text);
		}

		public void ParseText(string text)
		{
			ParseInfo info;
			string header, value;
			string keyword = ":";
			string delim = "\r\n";
			int keywordIndex = 0;
			int headerIndex  = 0;
			int delimIndex   = 0;
			
			if(ParseInfoArray.Count > 0){
				ParseInfoArray.Clear();
			}

			headerIndex = text.IndexOf(keyword, keywordIndex);
			while(headerIndex >= 0){

				header = text.Substring(keywordIndex, headerIndex - keywordIndex);
				// Trim drops the "\n" left over because keywordIndex starts just past the "\r" of
				// the previous line; for "COMMAND: GetToc\r\nTRACK: 3\r\n" the second header is
				// "\nTRACK", trimmed to TRACK.
				header = header.Trim();

				delimIndex = text.IndexOf(delim, headerIndex);
				// Text after the last CRLF is not stored, and a line without a colon becomes part
				// of the next header.
				if(delimIndex < 0){
					break;
				}
				
				// The value may contain further colons, since it runs from the first colon to the
				// CRLF.
				value  = text.Substring(headerIndex + 1, delimIndex - (headerIndex + 1));
				value = value.Trim();

				info = new ParseInfo(header,value);
				ParseInfoArray.Add(info);
			
				keywordIndex = delimIndex + 1;
				headerIndex = text.IndexOf(keyword, keywordIndex);
			}
		}

		public string GetValue(string header)
		{
			string ret = "";
		
			int count = ParseInfoArray.Count;

			ParseInfo info;

			for(int i = 0; i < count; i++){
				info =(ParseInfo) ParseInfoArray[i];
				if(header.ToLower().Equals(info.Header.ToLower())){
					ret = info.Value;
					break;
				}
			}
			return ret;
		}

		public string GetValue(int index)
		{
			string ret = "";

			if(index < ParseInfoArray.Count){
				ret = ((ParseInfo)ParseInfoArray[index]).Value;
			}

			return ret;
		}

		public int ElementCount{
			get{
				return ParseInfoArray.Count;
			}
		}
	}
}
