/*
 * Holds three string properties whose getters always return null and whose setters discard the
 * value given, so an instance never keeps any data.
 */
namespace NordaLio.MusicServer.Appli.MCInstall
{
	public class InstallData
	{
		public InstallData()
		{
		}

        public string Path
		{
			get
			{
				return null;
			}

			set
			{
			}
		}

        public string Exe
        {
            get
            {
                return null;
            }

            set
            {
            }
        }

        public string OpSw
        {
            get
            {
                return null;
            }

            set
            {
            }
        }
    }
}
