namespace NordaLio.MusicServer.Appli.McLogViewer.Dialog
{
	using System;
	using System.Collections;
	using MSXML2;

	/// <summary>
	/// The server's error log: one EMDError for each element under the log's root element, in file order.
	/// </summary>
	public class EMDErrorLog
	{
		private ArrayList m_errors = new ArrayList();

		public EMDErrorLog( string strPath )
		{
			DOMDocumentClass doc = new DOMDocumentClass();
			if( !doc.load( strPath ) )
				throw new ApplicationException( "cannot load " + strPath );
			foreach( IXMLDOMNode node in doc.documentElement.childNodes )
			{
				IXMLDOMElement element = node as IXMLDOMElement;
				if( element != null )
					m_errors.Add( new EMDError( element ) );
			}
		}

		public int Count
		{
			get{ return m_errors.Count; }
		}

		public EMDError this[ int index ]
		{
			get{ return ( EMDError )m_errors[ index ]; }
		}
	}
}
