/*
 * Builds a reply as "header: value" lines ending in CRLF; SetEnd adds the blank line that ends a
 * message.
 */
namespace McPccdService
{
	/// <summary>
	/// TextCreater の概要の説明です。
	/// </summary>
	public class TextCreater
	{
		private string PText = "";

		public TextCreater()
		{
			PText = "";
		}

		public void SetValue(string header,string value)
		{
			PText += (header + ": " + value + "\r\n");
		}

		public void SetEnd()
		{
			PText += "\r\n";
		}

		public string Text{
			get{
				return PText;
			}
		}
	}
}
