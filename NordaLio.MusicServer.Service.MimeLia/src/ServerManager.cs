using System;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Threading;

#if !USE_USINGLIB
using NordaLio.MusicServer.Library.McDatabase;
#endif

namespace NordaLio.MusicServer.Service.MimeLia
{
    public class ServerManager
    {
        private UDPConnection []UDPConnect ;
        private HTTPGeneralConnection HTTPGeneral;
        private HTTPMediaConnection HTTPMedia;

        private HTTPAssistConnection HTTPAssist;

        public ServerManager()
        {
        }
        public bool Open(string[] ipAddr, DataItemSet itemSet,GenericControl generic)
        {
            if (HTTPAssist == null)
            {
                HTTPAssist = new HTTPAssistConnection("");
                HTTPAssist.Generic = generic;
                HTTPAssist.ItemSet = itemSet;
                if (HTTPAssist.Create() == false)
                    return false;
            }
            if (HTTPMedia == null)
            {
                HTTPMedia = new HTTPMediaConnection("");
                HTTPMedia.Generic = generic;
                if (HTTPMedia.Create() == false)
                    return false;

            }

            if (HTTPGeneral == null)
            {
                HTTPGeneral = new HTTPGeneralConnection(ipAddr);
                HTTPGeneral.Generic = generic;
                HTTPGeneral.ItemSet = itemSet;
                HTTPGeneral.MediaPort = HTTPMedia.Port;
                HTTPGeneral.SENAPort = HTTPMedia.SENAPort;
                HTTPGeneral.AssistPort = HTTPAssist.Port;
                if (HTTPGeneral.Create() == false)
                    return false;
            }

            int i;
            int contryIdx = 0;
            if (UDPConnect == null)
            {
                if (ipAddr.GetLength(0) > 1)   // ループバック以外が割り当てられているとき
                {
                    UDPConnect = new UDPConnection[ipAddr.GetLength(0) - 1];

                    // ループバック以外で設定
                    for (i = 0; i < ipAddr.GetLength(0); i++)
                    {
                        if (ipAddr[i].Equals(IPAddress.Loopback.ToString()) == false)
                        {
                            UDPConnect[contryIdx] = new UDPConnection(ipAddr[i]);
                            UDPConnect[contryIdx].Generic = generic;
                            UDPConnect[contryIdx].SOAPPort = HTTPGeneral.Port;
                            if (UDPConnect[contryIdx].Create() == false)
                                return false;
                            contryIdx++;
                        }
                    }
                }
            }
            return true;
        }

        public bool Close()
        {
            if (UDPConnect != null)
            {
                for (int i = UDPConnect.GetLength(0) - 1; i >= 0; i--)
                {
                    if ((UDPConnect[i] != null)
                        && (UDPConnect[i].IsRunning(ThreadKind.WHICH_THREAD)))
                    {
                        UDPConnect[i].Close();
                        UDPConnect[i] = null;
                    }
                }
                UDPConnect = null;
            }
            if (HTTPGeneral != null)
            {
                if (HTTPGeneral.IsRunning(ThreadKind.WHICH_THREAD))
                    HTTPGeneral.Close();
                HTTPGeneral = null;
            }
            if (HTTPMedia != null)
            {
                if (HTTPMedia.IsRunning(ThreadKind.WHICH_THREAD))
                    HTTPMedia.Close();
                HTTPMedia = null;
            }
            if (HTTPAssist != null)
            {
                if (HTTPAssist.IsRunning(ThreadKind.WHICH_THREAD))
                    HTTPAssist.Close();
                HTTPAssist = null;
            }
            return true;
        }
    }

    /// <summary>
    /// Localタイムの取得を行うためのクラス
    /// </summary>
    public class LocalTime
    {
        public LocalTime()
        {
        }
        /// <summary>
        /// 現在のローカルタイムを文字列で返す
        /// </summary>
        public static String GetLocalTimeString()
        {
            DateTime dateTime;

            dateTime = new DateTime();

            ///GetLocalTimeでは、プログラムの実行場所を基にしてTimeを取る可能性があるため
            ///UTCタイムから取得するようにする
            dateTime = DateTime.UtcNow;

            String strDate, buffStr;
            int intBuf;

            buffStr = ConvertDayofWeek(dateTime.DayOfWeek);
            intBuf = dateTime.Day;
            strDate = buffStr + ", " + intBuf.ToString() + " ";

            buffStr = ConvertMonth(dateTime.Month);
            intBuf = dateTime.Year;
            strDate += buffStr + " " + intBuf.ToString() + " ";

            buffStr = String.Format("{0:00}:{1:00}:{2:00}", dateTime.Hour, dateTime.Minute, dateTime.Second);
            strDate += buffStr;
            return strDate;
        }

        /// <summary>
        /// DateTimeを文字列で返す
        /// </summary>
        public static String GetLocalTimeString(DateTime time)
        {
            DateTime dateTime;
            dateTime = time;

            String strDate, buffStr;
            int intBuf;

            buffStr = ConvertDayofWeek(dateTime.DayOfWeek);
            intBuf = dateTime.Day;
            strDate = buffStr + ", " + intBuf.ToString() + " ";

            buffStr = ConvertMonth(dateTime.Month);
            intBuf = dateTime.Year;
            strDate += buffStr + " " + intBuf.ToString() + " ";

            buffStr = String.Format("{0:00}:{1:00}:{2:00}", dateTime.Hour, dateTime.Minute, dateTime.Second);
            strDate += buffStr;
            return strDate;
        }


        /// <summary>
        /// 曜日を変換する
        /// </summary>
        private static String ConvertDayofWeek(DayOfWeek dw)
        {
            String strDay = "";

            DayOfWeek dayOfWeek = dw;

            switch (dayOfWeek)
            {
                case DayOfWeek.Sunday:
                    strDay = "Sun";
                    break;
                case DayOfWeek.Monday:
                    strDay = "Mon";
                    break;
                case DayOfWeek.Tuesday:
                    strDay = "Tue";
                    break;
                case DayOfWeek.Wednesday:
                    strDay = "Wed";
                    break;
                case DayOfWeek.Thursday:
                    strDay = "Thu";
                    break;
                case DayOfWeek.Friday:
                    strDay = "Fri";
                    break;
                case DayOfWeek.Saturday:
                    strDay = "Sat";
                    break;
            }
            return strDay;

        }

        /// <summary>
        /// 月を変換する
        /// </summary>
        private static String ConvertMonth(int Month)
        {
            String strMonth = "";

            int mon = Month;

            switch (Month)
            {
                case 1:
                    strMonth = "Jan";
                    break;
                case 2:
                    strMonth = "Feb";
                    break;
                case 3:
                    strMonth = "Mar";
                    break;
                case 4:
                    strMonth = "Apr";
                    break;
                case 5:
                    strMonth = "May";
                    break;
                case 6:
                    strMonth = "Jun";
                    break;
                case 7:
                    strMonth = "Jul";
                    break;
                case 8:
                    strMonth = "Aug";
                    break;
                case 9:
                    strMonth = "Sep";
                    break;
                case 10:
                    strMonth = "Oct";
                    break;
                case 11:
                    strMonth = "Nov";
                    break;
                case 12:
                    strMonth = "Dec";
                    break;
            }
            return strMonth;
        }

    }


    /// <summary>
    /// HTTPの接続に関するクラス
    /// </summary>
    public class HTTPGeneralConnection : TCPConnection
    {
        private DeviceDescription        DeviceDesc;
        private ContentDirectoryService  CDS;
        private ConnectionManagerService CMS;
        private string[] IPAddrs;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HTTPGeneralConnection(string[] ipAddrs) : base(ipAddrs[0])
        {
            IPAddrs = ipAddrs;
            ///作成すべきスレッドの種類
            this.Connection = ConnectClass.HTTPGeneralComm;
            this.DeviceDesc = new DeviceDescription(base.IPAddr);
            this.CDS = new ContentDirectoryService(base.IPAddr);
            this.CMS = new ConnectionManagerService(base.IPAddr);

        }


        /// <summary>
        /// 各種のパラメータを作成する。
        /// </summary>
        public override bool Create()
        {
            if (base.Create() == false)
                return false;
            if (base.Open() == false)
                return false;

            this.DeviceDesc.SOAPPort = this.Port;

            return DeviceDesc.CreateDeviceDesc(IPAddrs);
        }

        public override bool Close()
        {
            if (CDS != null)
                CDS.EndProcess();
            if (CMS != null)
                CMS.EndProcess();

            return base.Close();
        }

        /// <summary>
        /// ソケットの生成を行う
        /// </summary>
        protected override bool CreateSocket()
        {
            bool retFlg;
            bool recreateFlg = false;
            int icfVer;

            retFlg = false;

            if ((this.TcpSocket != null) && (this.TcpSocket.SocketType != SocketType.Unknown))
            {
                recreateFlg = true;     // ソケット再生成
                                        // 待ち受け状態解除（ソケットのCloseを実行してソケット受信の待ち受けを解除）
                ExceptionSocket.Close(this.TcpSocket);
                this.TcpSocket = null;
            }
            // ソケットを作成する。（TCP/IP）
            this.TcpSocket = new Socket(AddressFamily.InterNetwork,
                                        SocketType.Stream, ProtocolType.Tcp);
            if (this.TcpSocket == null)
                return retFlg;

            RegEdit.DeletePortReg(PortId.SOAP);
            int port = RegEdit.GetPort(PortId.SOAP);		// 登録されたポート番号の取得処理を行う。
            if (port == -1)             // ポートの取得に失敗したとき
                return retFlg;
            if (RegEdit.GetICFVer() < 2)
            {
                icfVer = 1;
            }
            else
            {
                icfVer = 10;
            }
            for (int tryCnt = 0; tryCnt < icfVer; tryCnt++)
            {
                // ＩＰアドレスとポート番号を結び付ける
                IPEndPoint ep = new IPEndPoint(IPAddress.Any, port + tryCnt);
                if (ExceptionSocket.Bind(this.TcpSocket, ep) == true)
                {
                    // 待ち受ける
                    if (ExceptionSocket.Listen(this.TcpSocket, 5) == true)
                    {
                        this.PPort = port + tryCnt;
                        RegEdit.WritePort(PortId.SOAP, this.Port);
                        retFlg = true;
                        break;
                    }
                }
            }
            if (retFlg == false)
            {
                ExceptionSocket.Close(this.TcpSocket);
                this.TcpSocket = null;
                return retFlg;
            }
            if (recreateFlg == true) // ソケット再生成のとき、ソケットを生成したことを通知
            {
                this.CreateSocketEvent.Set();
            }
            return retFlg;
        }

        /// <summary>
        /// 受信のスレッドプロシージャ
        /// </summary>
        protected override void RecieveThreadProc()
        {
            WaitHandle[] waitEvents = {
                this.EndProcEvent,			// 終了イベント
                this.CreateSocketEvent,		// ソケット生成のイベント
            };
            Socket recv_socket;

            recv_socket = null;

            while (true)
            {
                recv_socket = ExceptionSocket.Accept(this.TcpSocket);
                if (recv_socket != null)
                {
                    this.Recieve(recv_socket, (IPEndPoint)recv_socket.RemoteEndPoint);
                }
                else
                {
                    // ソケットの生成 or 終了かを判断する
                    int ret = WaitHandle.WaitAny(waitEvents);
                    if (ret == 0)			// 終了イベントの時
                        return;
                    else if (ret == 1)
                    {
                        // ソケットの再生成
                        this.CreateSocketEvent.Reset();
                        continue;
                    }
                    else
                        return;
                }
            }
        }

        /// <summary>
        /// RecieveThreadからのスレッド開始用
        /// </summary>
        private int Recieve(Socket socket, IPEndPoint ipEP)
        {
            string request = "";
            string body = "";
            string strBuf;
            byte[] buf;
            int recievedSize;
            HTTPMessage recieveRequestMsg = new HTTPMessage();
            Int32 content_length = 0;
            int bodySize = 0;
            string strBuf2 = "";
            string transferEncoding = "";
            string Expect = "";
            bool chunk_flag = false;
            bool Continue_F = false;

            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 5000);

            buf = new byte[Define.MAX_MESSAGEPACKET_SIZE];
            // メッセージの受信を行う
            recievedSize = ExceptionSocket.Receive(socket, buf, 0, Define.MAX_MESSAGEPACKET_SIZE, SocketFlags.None);
            if (recievedSize > 0)      // recieveSizeが正の値 （受信が取れている）
            {
                request = System.Text.Encoding.UTF8.GetString(buf, 0, recievedSize);
                while (true)
                {
                    buf = new byte[Define.MAX_MESSAGEPACKET_SIZE];
                    if (request.IndexOf("\r\n\r\n") >= 0)
                        break;
                    recievedSize = ExceptionSocket.Receive(socket, buf, 0, Define.MAX_MESSAGEPACKET_SIZE, SocketFlags.None);
                    if (recievedSize <= 0)
                    {
                        ExceptionSocket.Close(socket);
                        return -1;
                    }
                    request += System.Text.Encoding.UTF8.GetString(buf, 0, recievedSize);
                }
                recieveRequestMsg.SetAlldata(request);
                strBuf = recieveRequestMsg.GetHeaderValue("CONTENT-LENGTH");
                if (strBuf.CompareTo("") != 0)
                {
                    try
                    {
                        content_length = Convert.ToInt32(strBuf);
                    }
                    catch (System.Exception)
                    {
                        content_length = 0;
                    }
                }
                else if (recieveRequestMsg.Version.ToLower().Equals("HTTP/1.1".ToLower()) == true)
                {
                    strBuf = "";
                    strBuf = recieveRequestMsg.GetHeaderValue("Transfer-Encoding");
                    if (strBuf.ToLower().CompareTo("chunked") == 0)
                    {
                        chunk_flag = true;
                    }
                }
                body = recieveRequestMsg.Body;
                if (body.CompareTo("") != 0)
                {
                    bodySize = System.Text.Encoding.UTF8.GetByteCount(body);
                }
                strBuf = "";
                strBuf = recieveRequestMsg.GetHeaderValue("Expect");
                if (recieveRequestMsg.Version.ToLower().Equals("HTTP/1.1".ToLower()) == true &&
                    strBuf.ToLower().CompareTo("100-continue") == 0)
                {
                    Continue_F = true;
                }
            }
            else
            {
                ExceptionSocket.Close(socket);
                return -1;
            }
            if (Continue_F == true)                         //Cotinue
            {
                HTTPMessage sendHttpMsg = new HTTPMessage();
                sendHttpMsg.SetHTTPStatus("HTTP/1.1 100 Continue");
                sendHttpMsg.SetEndHeader();
                buf = System.Text.Encoding.UTF8.GetBytes(sendHttpMsg.Header);
                recievedSize = ExceptionSocket.Send(socket, buf, 0, buf.Length, SocketFlags.None);
                if (recievedSize < 0)
                {
                    return -1;
                }
            }

            int idx;
            int chunkLen;
            if (chunk_flag == false)
            {
                while (content_length > bodySize)
                {
                    buf = new byte[Define.MAX_MESSAGEPACKET_SIZE];
                    recievedSize = ExceptionSocket.Receive(socket, buf, 0, Define.MAX_MESSAGEPACKET_SIZE, SocketFlags.None);
                    if (recievedSize <= 0)
                    {
                        break;
                    }
                    strBuf = System.Text.Encoding.UTF8.GetString(buf, 0, recievedSize);
                    request += strBuf;
                    bodySize += recievedSize;
                }
            }
            else
            {
                chunkLen = 0;
                while (request.IndexOf("\r\n0\r\n") == -1)
                {
                    buf = new byte[Define.MAX_MESSAGEPACKET_SIZE];
                    recievedSize = ExceptionSocket.Receive(socket, buf, 0, Define.MAX_MESSAGEPACKET_SIZE, SocketFlags.None);
                    if (recievedSize <= 0)
                    {
                        break;
                    }
                    strBuf = System.Text.Encoding.UTF8.GetString(buf, 0, recievedSize);
                    request += strBuf;
                    bodySize += recievedSize;
                }

                idx = request.IndexOf("\r\n0\r\n");
                if (idx != -1)
                {
                    request = request.Substring(0, idx + 2);
                    recieveRequestMsg.SetAlldata(request);
                    body = recieveRequestMsg.Body;
                    buf = System.Text.Encoding.UTF8.GetBytes(body);
                    idx = 0;
                    strBuf2 = "";

                    while ((idx = body.IndexOf("\r\n", 0)) != -1)
                    {
                        strBuf = body.Substring(0, idx);
                        if (strBuf.Equals(""))
                        {
                            break;
                        }
                        else
                        {
                            try
                            {
                                chunkLen = System.Convert.ToInt32(strBuf, 16);
                            }
                            catch (System.Exception)
                            {
                                chunkLen = 0;
                            }
                            if ((chunkLen <= 0) || (chunkLen > buf.Length - (idx + 2)))
                            {
                                break;
                            }
                            strBuf2 += System.Text.Encoding.UTF8.GetString(buf, (idx + 2), chunkLen);
                            body = System.Text.Encoding.UTF8.GetString(buf, ((idx + 2) + chunkLen), (buf.Length - ((idx + 2) + chunkLen)));
                            if (body.StartsWith("\r\n"))
                                body = body.Substring(2);
                            buf = System.Text.Encoding.UTF8.GetBytes(body);
                        }
                    }
                    request = recieveRequestMsg.Header + "\r\n" + strBuf2;
                }
            }
            RequestInfo info = new RequestInfo(socket, ipEP, request);
            this.RequestInfoQueue.Enqueue(info);
            return recievedSize;
        }

        /// <summary>
        /// 送信処理のための、スレッド開始メソッド
        /// </summary>
        protected override int SendProc(Socket socket, IPEndPoint ipEP, string sRequest)
        {
            return this.ParseRecvData(socket, ipEP, sRequest);
        }

        /// <summary>
        /// 受信した内容を解析する関数
        /// </summary>
        /// <param name="sRecvdata">解析する受信内容</param>
        private int ParseRecvData(Socket socket, IPEndPoint ipEP, string sRecvdata)
        {
            int retVal = -1;
            string strCommand;
            String sVersion;

            HTTPMessage headerClass = new HTTPMessage();
            headerClass.SetAlldata(sRecvdata);

            sVersion = headerClass.Version;
            if (HTTPMessage.IsResponseVersion(sVersion))       ///HTTPとして正しい
            {
                strCommand = headerClass.GetUri();
                if (strCommand.ToLower().IndexOf("/Mcrew/MediaServer/ContentDirectory".ToLower()) >= 0)
                {
                    CDS.SetSocket(socket, ipEP);
                    retVal = this.CDS.Receive(sRecvdata);
                }
                else if (strCommand.ToLower().IndexOf("/Mcrew/MediaServer/ConnectionManager".ToLower()) >= 0)
                {
                    CMS.SetSocket(socket, ipEP);
                    retVal = this.CMS.Receive(sRecvdata);
                }
                else if (strCommand.ToLower().IndexOf("/Mcrew/DeviceDesc".ToLower()) >= 0)
                {
                    DeviceDesc.SetSocket(socket, ipEP);
                    retVal = this.DeviceDesc.Receive(sRecvdata);
                }
                else
                {
                    byte[] buff = null;
                    HTTPMessage recieveMsg = new HTTPMessage();
                    recieveMsg.SetAlldata(sRecvdata);
                    //応答メッセージ	HTTPMessage クラス
                    HTTPMessage responseMsg = new HTTPMessage();
                    string status = "HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_404_NOT_FOUND);
                    responseMsg.SetHTTPStatus(status);
                    responseMsg.SetHeaderValue("CONTENT-LENGTH", "0");
                    responseMsg.SetHeaderValue("CONNECTION", "close");
                    responseMsg.SetEndHeader();

                    buff = Encoding.UTF8.GetBytes(responseMsg.Header);

                    ExceptionSocket.Send(socket, buff, 0, buff.GetLength(0), System.Net.Sockets.SocketFlags.None);
                    ExceptionSocket.Close(socket);
                    return -1;
                }
            }
            else
            {
                ///HTTPの文法的に正しくない場合
                byte[] buff = null;
                HTTPMessage recieveMsg = new HTTPMessage();
                recieveMsg.SetAlldata(sRecvdata);
                //応答メッセージ	HTTPMessage クラス
                HTTPMessage responseMsg = new HTTPMessage();
                string status = "HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_400_BAD_REQUEST);
                responseMsg.SetHTTPStatus(status);
                responseMsg.SetHeaderValue("CONTENT-LENGTH", "0");
                responseMsg.SetHeaderValue("CONNECTION", "close");
                responseMsg.SetEndHeader();
                buff = Encoding.UTF8.GetBytes(responseMsg.Header);
                ExceptionSocket.Send(socket, buff, 0, buff.GetLength(0), System.Net.Sockets.SocketFlags.None);
                ExceptionSocket.Close(socket);
                return -1;
            }
            return retVal;
        }

        public DataItemSet ItemSet
        {
            set
            {
                if (CDS != null)
                    CDS.ItemSet = value;
            }
        }

        public int SENAPort
        {
            set
            {
                if (CDS != null)
                    CDS.SENAPort = value;
            }
        }

        public int MediaPort
        {
            set
            {
                if (CDS != null)
                    CDS.MediaPort = value;
            }
        }

        public int AssistPort
        {
            set
            {
                if (DeviceDesc != null)
                    DeviceDesc.AssistPort = value;
            }
        }
    }
}
