/*
 * Wraps one shared WebClient, given network credentials at construction when requested, to save a
 * URL to a local file either blocking or in the background, and reads a local file as an integer
 * version. Empty arguments or content produce a status code, and other exceptions are rethrown to
 * the caller.
 */
using System;
using System.Net;
using System.Net.Cache;
using System.Windows.Forms;
using System.IO;


namespace AlteRen
{
	public class PELVIDORUtility
	{
		private bool m_bCredenziali;
		private string m_csLogin;
		private string m_csPsw;

		/// <summary>
		/// Both download methods use this client, so the cache policy set by Download also applies
		/// to later DownloadAsync calls.
		/// </summary>
		public WebClient m_cWebClient = new WebClient();

		public PELVIDORUtility( bool bCredenziali, string csLogin, string csPsw )
		{
			m_bCredenziali = bCredenziali;
			m_csLogin = csLogin;
			m_csPsw = csPsw;

			if( m_bCredenziali )
			{
				NetworkCredential nc = new NetworkCredential( m_csLogin, m_csPsw );
				m_cWebClient.Credentials = nc;
			}
		}

		public PELVIDORStatus.eStatus DownloadAsync( string csUrlDownload, string csSavePath )
		{
			if( string.IsNullOrEmpty( csUrlDownload ) )
				return PELVIDORStatus.eStatus.STRING_EMPTY;

			if( string.IsNullOrEmpty( csSavePath ) )
				return PELVIDORStatus.eStatus.STRING_EMPTY;

			try
			{
				// SUCCESS here only means the transfer was started; its outcome arrives through
				// the client's completion event.
				m_cWebClient.DownloadFileAsync( new Uri( csUrlDownload ), csSavePath );
			}
			catch( Exception err )
			{
				throw err;
			}

			return PELVIDORStatus.eStatus.SUCCESS;
		}

		public PELVIDORStatus.eStatus Download( string csUrlDownload, string csSavePath )
		{
			if( string.IsNullOrEmpty( csUrlDownload ) )
				return PELVIDORStatus.eStatus.STRING_EMPTY;

			if( string.IsNullOrEmpty( csSavePath ) )
				return PELVIDORStatus.eStatus.STRING_EMPTY;

			try
			{
				// NoCacheNoStore makes every call fetch from the server and store nothing locally.
				m_cWebClient.CachePolicy = new RequestCachePolicy( RequestCacheLevel.NoCacheNoStore );
				m_cWebClient.DownloadFile( new Uri( csUrlDownload ), csSavePath );
			}
			catch( Exception err )
			{
				throw err;
			}

			return PELVIDORStatus.eStatus.SUCCESS;
		}

		public PELVIDORStatus.eStatus GetVersionFromFile( string csPathFile, out int nVersion )
		{
			// -1 stays as the result whenever SUCCESS is not returned.
			nVersion = -1;

			if( string.IsNullOrEmpty( csPathFile ) )
				return PELVIDORStatus.eStatus.INVALID_FILE;

			try
			{
				string cs = System.IO.File.ReadAllText( csPathFile );

				if( string.IsNullOrEmpty( cs ) )
					return PELVIDORStatus.eStatus.INVALID_CONTENT_FILE;

				// The whole text must be one integer; surrounding whitespace is allowed, so "12\n"
				// gives 12, while other text throws.
				nVersion = Convert.ToInt32( cs );

			}
			catch( Exception err )
			{
				throw err;
			}

			return PELVIDORStatus.eStatus.SUCCESS;
		}

	}
}
