using System.IO.Ports;
using System.ServiceProcess;
using System.Data.SqlClient;
using System.Windows.Forms;

using NordaLio.MusicServer.Library.McDatabase;
using VelroRix;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
}
