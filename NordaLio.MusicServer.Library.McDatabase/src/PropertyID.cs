using System;
using System.Collections;
using System.ComponentModel;

namespace NordaLio.MusicServer.Library.McDatabase {
    /// <summary>
    /// プロパティーをあらわすインスタンスを作成します。
    /// このクラスはインスタンスを生成不可です。
    /// PropertyID a = PropertyID.Title1; のようにして使用します。
    /// 現時点では静的プロパティーのみ提供しています。
    /// </summary>
    public class PropertyID : IDisposable {
        /// <summary>
        /// Object.Title1 フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID Title1;
        /// <summary>
        /// Object.Arist1 フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID Artist1;
        /// <summary>
        /// Object.Genre フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID Genre;
        /// <summary>
        /// Object.Codec フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID Codec;
        /// <summary>
        /// Object.Format フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID Format;
        /// <summary>
        /// Object.Bitrate フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID Bitrate;
        /// <summary>
        /// Object.Duration フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID Duration;
        /// <summary>
        /// Object.SamplingRate フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID SamplingRate;
        /// <summary>
        /// Object.SamplingBit フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID SamplingBit;
        /// <summary>
        /// Object.PCMSize フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID PCMSize;
        /// <summary>
        /// Object.ReleaseDate フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID ReleaseDate;
        /// <summary>
        /// Object.Composer フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID Composer;
        /// <summary>
        /// Object.Copyright フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID Copyright;
        /// <summary>
        /// Object.URL フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID URL;
        /// <summary>
        /// Object.OriginTrackNo フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID OriginalTrackNo;
        /// <summary>
        /// Object.DiscName フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID DiscName;
        /// <summary>
        /// Object.Object_ID フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID ObjectID;
        /// <summary>
        /// Object.ObjectClass_ID フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID ObjectClassID;
        /// <summary>
        /// Containment.Containment_ID フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID ContainmentID;
        /// <summary>
        /// Containment.Parent_ID フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID ParentID;
        /// <summary>
        /// Containment.Child_ID フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID ChildID;
        /// <summary>
        /// Containment.Orders フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID Orders;
        /// <summary>
        /// Containment.ContainmentDate フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID ContainmentDate;
        /// <summary>
        /// Object.Title2 フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID Title2;
        /// <summary>
        /// Object.CreateDate フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID CreateDate;
        /// <summary>
        /// Object.Artist2 フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID Artist2;
        /// <summary>
        /// Object.FilePath フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID FilePath;
        /// <summary>
        /// Object.Existance フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID Existance;
        /// <summary>
        /// Object.PlayCount フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID PlayCount;
        /// <summary>
        /// Object.GarbageDate フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID GarbageDate;
        /// <summary>
        /// Object.LastPlayDate フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID LastPlayDate;
        /// <summary>
        /// Object.ModifiedDate フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID ModifiedDate;
        /// <summary>
        /// Object.CDDBInfo フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID CDDBInfo;
        /// <summary>
        /// Object.StartTrackNo フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID StartTrackNo;
        /// <summary>
        /// Object.EndTrackNo フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID EndTrackNo;
        /// <summary>
        /// Object.RippingState フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID RippingState;
        /// <summary>
        /// Query_Data.SearchCondition フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID SearchCondition;
        /// <summary>
        /// Object_Info.TextEncode　フィールドを表すプロパティです。
        /// </summary>
        public static readonly PropertyID TextEncode;
        /// <summary>
        /// Device_Database.Device_Info1 フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID BackupInfo;
        /// <summary>
        /// Object_Info1 フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID RegistMeans;
        /// <summary>
        /// Device_Database.Device_Info2 フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID ClientInfo;
        /// <summary>
        /// Object_Info2 フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID FileSize;
        /// <summary>
        /// Object_Info3 フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID GenericID;
        /// <summary>
        /// Object_Info4 フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID CDText;
        /// <summary>
        /// Object_Info5 フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID TagID;
        /// <summary>
        /// Object_Info6 フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID TitleLimit;
        /// <summary>
        /// Object_Info7 フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID ProfileCount;
        /// <summary>
        /// Object_Info8 フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID TitleReadOnly;
        /// <summary>
        /// Device_ModelInfo.ModelName フィールドをあらわすプロパティーです。
        /// </summary>
        public static readonly PropertyID ModelName;
		
        /// <summary>
        /// プロパティーの配列です。
        /// </summary>
        protected static ArrayList PropertyIDs;

        /// <summary>
        /// Runs once before any static field is read. PropertyIDs must be created before the first
        /// constructor call, because each constructor registers itself only when the list is
        /// non-null; an instance made with a null list would never be found by lookup or
        /// enumeration.
        /// </summary>
        static PropertyID() {
			
            // Make list of property.
            PropertyIDs			= new ArrayList();

            // Arguments are column name, OMG ID, value type, read-only, belongs to Containment,
            // belongs to Object. The column name is what the SQL in GroupCollection uses, so
            // changing it changes the queried column.
            Title1				= new PropertyID( "Title1", 0x1207, typeof( string ), false, false, true ); // Object
            Artist1				= new PropertyID( "Artist1", 0x1210, typeof( string ), false, false, true ); // Object
            Genre				= new PropertyID( "Genre", 0x1208, typeof( string ), false, false, true	); // Object

            Codec				= new PropertyID( "Codec", 0x1102, typeof( int ), false, false, true ); // Object
            Format				= new PropertyID( "Format", 0x1101, typeof( int ), false, false, true ); // Object
            Bitrate				= new PropertyID( "Bitrate", 0x1103, typeof( int ), false, false, true ); // Object
            Duration			= new PropertyID( "Duration", 0x1100, typeof( int ), false, false, true ); // Object
            SamplingRate		= new PropertyID( "SamplingRate", 0x1110, typeof( int ), false, false, true ); // Object
            SamplingBit			= new PropertyID( "SamplingBit", 0x1112, typeof( int ), false, false, true ); // Object
            PCMSize				= new PropertyID( "PCMSize", 0x110d, typeof( int ), false, false, true ); // Object
            ReleaseDate			= new PropertyID( "ReleaseDate", 0x1400, typeof( DateTime ), false, false, true	); // Object
            Composer			= new PropertyID( "Composer", 0x1213, typeof( string ), false, false, true ); // Object
            Copyright			= new PropertyID( "Copyright", 0x1209, typeof( string ), false, false, true ); // Object
            URL					= new PropertyID( "URL", 0x150b, typeof( string ), false, false, true ); // Object
            OriginalTrackNo		= new PropertyID( "OriginalTrackNo", 0x120c, typeof( int ), false, false, true ); // Object
            DiscName			= new PropertyID( "DiscName", 0x120d, typeof( string ), false, false, true ); // Object

            // ObjectID is the only Object property marked read-only; it and ContainmentID are the
            // two read-only entries.
            ObjectID			= new PropertyID( "ObjectID", 0x2001, typeof( int ), true, false, true ); // Object
            ObjectClassID		= new PropertyID( "ObjectClassID", 0x2002, typeof( int ), false, false, true ); // Object
            // Containment properties pass true for containment and false for object, so
            // IsObjectProperty is false for them and code that splits by table sends them only to
            // the Containment table.
            ContainmentID		= new PropertyID( "ContainmentID", 0x2003, typeof( int ), true, true, false ); // Containment
            ParentID			= new PropertyID( "ParentID", 0x2004, typeof( int ), false, true, false ); // Containment
            ChildID				= new PropertyID( "ChildID", 0x2005, typeof( int ), false, true, false ); // Containment
            Orders				= new PropertyID( "Orders", 0x2006, typeof( int ), false, true, false ); // Containment
            ContainmentDate		= new PropertyID( "ContainmentDate", 0x2007, typeof( DateTime ), false, true, false	); // Containment
            Title2				= new PropertyID( "Title2", 0x2008, typeof( string ), false, false, true	); // Object

            // Undefined in OMG2.0 spec. (Private use area)
            CreateDate				= new PropertyID( "CreateDate", 0x2101, typeof( DateTime ), false, false, true	); // Object
            Artist2					= new PropertyID( "Artist2", 0x2102, typeof( string ), false, false, true ); // Object
            FilePath				= new PropertyID( "FilePath", 0x2103, typeof( string ), false, false, true ); // Object
            Existance				= new PropertyID( "Existance", 0x2104, typeof( int ), false, false, true ); // Object
            PlayCount				= new PropertyID( "PlayCount", 0x2105, typeof( int ), false, false, true ); // Object
            GarbageDate				= new PropertyID( "GarbageDate", 0x2106, typeof( DateTime ), false, false, true ); // Object
            LastPlayDate			= new PropertyID( "LastPlayDate", 0x2107, typeof( DateTime ), false, false, true ); // Object
            ModifiedDate			= new PropertyID( "ModifiedDate", 0x2108, typeof( DateTime ), false, false, true ); // Object
            // The field is named CDDBInfo but the column name is "SerialID"; queries use the
            // column name, not the field name.
            CDDBInfo				= new PropertyID( "SerialID", 0x2201, typeof( string ), false, false, true ); // Object
            StartTrackNo			= new PropertyID( "StartTrackNo", 0x2202, typeof( int ), false, false, true ); // Object
            EndTrackNo				= new PropertyID( "EndTrackNo", 0x2203, typeof( int ), false, false, true ); // Object
            RippingState			= new PropertyID( "RippingState", 0x2204, typeof( int ), false, false, true ); // Object
            SearchCondition			= new PropertyID( "SearchCondition", 0x2601, typeof( string ), false, false, true ); // Object
            TextEncode				= new PropertyID( "TextEncode", 0x2701, typeof( string ), false, false, true ); // Object
            BackupInfo				= new PropertyID( "BackupInfo", 0x2801, typeof( string ), false, false, true ); // Object
            RegistMeans				= new PropertyID( "RegistMeans", 0x2901, typeof( int ), false, false, true ); // Object
            ClientInfo				= new PropertyID( "ClientInfo", 0x2902, typeof( string ), false, false, true ); // Object
            FileSize				= new PropertyID( "FileSize", 0x2903, typeof( int ), false, false, true ); // Object
            GenericID				= new PropertyID( "GenericID", 0x2904, typeof( int ), false, false, true ); // Object
            // The column name is spelled "CDtext" with a lowercase t, unlike the field name
            // CDText.
            CDText					= new PropertyID( "CDtext", 0x2905, typeof( string ), false, false, true ); // Object
            TagID					= new PropertyID( "TagID", 0x2906, typeof( string ), false, false, true ); // Object
            TitleLimit				= new PropertyID( "TitleLimit", 0x2907, typeof( int ), false, false, true ); // Object
            ProfileCount			= new PropertyID( "ProfileCount", 0x2908, typeof( int ), false, false, true ); // Object
            // The codes here are not contiguous; 0x2909 is skipped between ProfileCount and
            // TitleReadOnly.
            TitleReadOnly			= new PropertyID( "TitleReadOnly", 0x2910, typeof( int ), false, false, true ); // Object
            ModelName				= new PropertyID( "ModelName", 0x2911, typeof( string ), false, false, true ); // Object
        }

		/// <summary>
		/// 指定された OMG ID を持った PropertyID オブジェクトを返します。
		/// </summary>
		/// <param name="OmgID">取得する PropertyID オブジェクトの OMG ID です。</param>
		/// <returns>指定された OMG ID を持った PropertyID オブジェクトを返します。
		/// 見つからなかった場合は、null を返します。</returns>
		public static PropertyID GetPropertyID_FromOmgID( int OmgID ) {
			// Returns null when no entry matches or when the list has not been created. With
			// duplicate OMG IDs, the first registered entry wins because the loop breaks on the
			// first match.
			PropertyID pID = null;
			if ( PropertyIDs != null ) {
				PropertyID tmp;
				// The lock is taken on the list itself, the same object the constructor and
				// Dispose lock, so a lookup never sees a half-finished add or remove.
				lock ( PropertyIDs ) {
					for ( int i = 0; i < PropertyIDs.Count; i ++ ) {
						tmp = ( PropertyID )PropertyIDs[i];
						if ( OmgID == tmp.OmgID ) {
							pID = tmp;
							break;
						}
					}
				}
			}
			return pID;
		}

        /// <summary>
        /// 静的フィールドをすべて含んだコレクションを返します。
        /// </summary>
        public static PropertyID[] AllPropertyIDs {
            // The copy is made without taking the lock used elsewhere. Callers get a snapshot
            // array, so changing it does not affect the registry.
            get {
                PropertyID[] ret = new PropertyID[PropertyIDs.Count];
                PropertyIDs.CopyTo( ret );
                return ret;
            }
        }

        /// <summary>
        /// 静的フィールドすべてを含むエネミレータを返します。
        /// </summary>
        public static IEnumerator GetAllPropertyIDEnumerator() {
            // The enumerator is live over the shared list and is not locked; if Dispose removes an
            // entry while it is in use, ArrayList makes the enumerator throw on its next move.
            return PropertyIDs.GetEnumerator();
        }
        protected string _ColumnName;
        protected int _OmgID;
        protected Type _ValueType;
        protected bool _ReadOnly;
        protected bool _IsAssignableToContainment;
        protected  bool _IsAssignableToObject;

        /// <summary>
        /// Protected, so the only instances are the static fields built above or those of a
        /// subclass. Each new instance appends itself to the registry.
        /// </summary>
        protected PropertyID( string ColumnName, int OmgID, Type ValueType, bool ReadOnly ,bool AssignableToContainment ,bool AssignableToObject ) {
            _ColumnName = ColumnName;
            _OmgID = OmgID;
            _ValueType = ValueType;
            _ReadOnly = ReadOnly;
            _IsAssignableToContainment = AssignableToContainment;
            _IsAssignableToObject = AssignableToObject;
            if ( PropertyIDs != null ) {
                lock ( PropertyIDs ) {
                    PropertyIDs.Add( this );
                }
            }
        }

        /// <summary>
        /// PropertyIDのリソースを解放します。
        /// </summary>
        public void Dispose() {
            // Removes every reference to this instance, scanning from the end so RemoveAt does not
            // shift indexes not yet checked. The static field still points to the object; it just
            // stops being returned by lookup and enumeration.
            if ( PropertyIDs != null ) {
                lock ( PropertyIDs ) {
                    for ( int i = PropertyIDs.Count - 1; i >= 0; i-- ) {
                        if ( object.ReferenceEquals( this, PropertyIDs[i] ) ) {
                            PropertyIDs.RemoveAt( i );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// プロパティーのデータベース上でのカラム名を返します。
        /// </summary>
        /// <value>プロパティーのデータベース上でのカラム名を返します。</value>
        public string ColumnName {
            get { return _ColumnName; }
        }
        /// <summary>
        /// プロパティーのOMG上でのIDを返します。
        /// </summary>
        /// <value>プロパティーのOMG上でのIDを返します。</value>
        public int OmgID {
            get { return _OmgID; }
        }
        /// <summary>
        /// プロパティーの取り扱うデータの型を返します。
        /// </summary>
        /// <value>プロパティーの取り扱うデータの型を返します。</value>
        public Type ValueType {
            get { return _ValueType; }
        }
        /// <summary>
        /// プロパティーの読み書き設定を返します。
        /// </summary>
        /// <value>プロパティーの読み書き設定を返します。</value>
        public bool ReadOnly {
            get { return _ReadOnly; }
        }
        /// <summary>
        /// プロパティーがTableContainmentに属しているかを返します。
        /// </summary>
        /// <value>プロパティーがTableContainmentに属しているかを返します。</value>
        public bool IsContainmentProperty {
            get { return _IsAssignableToContainment; }
        }
        /// <summary>
        /// プロパティーがTableObjectに属しているかを返します。
        /// </summary>
        /// <value>プロパティーがTableObjectに属しているかを返します。</value>
        public bool IsObjectProperty {
            get { return _IsAssignableToObject; }
        }
    }
}
