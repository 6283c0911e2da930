using System;
using System.Runtime.InteropServices;

using System.IO;

using System.Runtime.CompilerServices;

namespace NordaLio.MusicServer.Service.MimeLia
{
	public class GenericControl
	{
		private MCGSWRAPPERLib.MediaManager MediaMan;

		private enum ServerErrorCode
		{
			NOERROR				=	0,
			ERROR_ALREADY_CONNECTED	= -10,	//Connection already established.
			ERROR_ATTRIBUTE_NOT_VALID	= -20,	//Attinute is not valid 
			ERROR_CANNOT_CREATE_DATABASE_OBJECT	= -30,	//CManDatabase object instance (used to Handles database related operation) was not created.
			ERROR_CANNOT_CREATE_SERVER_OBJECT	= -40,	//CManServer object instance (used to Handles server releated operation)was not created.
			ERROR_CONTAINER_NOT_FOUND	= -50,	//Container is not available
			ERROR_DIRECTORY_NOT_FOUND	= -60,	//Directory is not applicable for the query searched
			ERROR_DIRECTORY_NOT_IN_DATABASE	= -70,	//Directory is not in datababase
			ERROR_FAILED	= -80,	//Failed
			ERROR_FILE_ALREADY_EXISTS	= -90,	//File or FilePath already exists in database
			ERROR_FILE_NOT_FOUND	= -100,	//File is not found
			ERROR_FILE_NOT_IN_DATABASE	= -110,	//File is not available in database
			ERROR_INSUFFICIENT_MEMORY	= -120,	//Memory Allocation Failure
			ERROR_INTERNAL_ERROR	= -130,	//MediaServerEngine Internal Error
			ERROR_INVALID_HANDLE	= -140,	//HANDLE IS INVALID
			ERROR_INVALID_OUT_PARAMETER	= -150,	//Invalid Out Parameter
			ERROR_INVALID_PARAM	= -160,	//Invalid Input Parameter passed
			ERROR_NOROWSARFFECTED	= -170,	//No rows afftected when the opeartion of modifying object table,object relation table or object resource table is performed.
			ERROR_NOROWSRETURNED	= -180,	//No rows returned when the operation of searching for object table,object relation table or object resource table is performed.
			ERROR_NOT_IMPLEMENTED	= -190,	//Functionality is not Implemented
			ERROR_NO_MORE_PROPERTIES	= -200,	//No more properties are present to populate
			ERROR_OBJECT_NOT_FOUND	= -210,	//Object is not found
			ERROR_ON_CLOSE_CONNECTION	= -220,	//Unable to Close connection
			ERROR_ON_OPEN_SESSION	= -230,	//Unable to open session when searching for object table,object relation table or object resource table.
			ERROR_PROPERTY_NOT_FOUND	= -240,	//Property not found
			ERROR_SERVER_START_FAILED	= -250,	//Unable to Start the server
			ERROR_SERVER_STOP_FAILED	= -260,	//Unable to Stop the server
			ERROR_TYPE_NOT_VALID	= -270,	//Type is Invalid
			ERROR_UNSUPPORTED_CONTENT_FROMAT	= -280,	//Content format is not supported
			ERROR_UNSUPPORTED_FILETYPE	= -290,	//Filetype is not supported
			ERROR_VALUE_NOT_FOUND	= -300,	//Value is not found
			ERROR_RESTRICED_ACCESS	= -310,	//Access is Restricted
			ERROR_INVALID_MEDIATYPE	= -320,
			ERROR_INVALID_PROPERTY	= -330,	//Invalid property is present
			ERROR_CANNOT_LOCATE_SUPERCONTAINER	= -340,	//Cannot identify the super container from the hierarchy
			ERROR_NOTIFICATION_PORT_NOT_FOUND	= -350,	//Notification port not found
			ERROR_CLIENT_NOT_REGISTERED	= -360,	//Client not registerd for event notification for changes for different ids.
			ERROR_CLIENT_NOT_REGISTERED_FOR_NOTIFICATION	= -370,	//Client not registered for the specific notification
			ERROR_INVALID_NOTIFICATION	= -380,	//Invalid notification type mentioned during register or unregister of the notification
			ERROR_INVALID_NOTICIATION_PORT	= -390,	//Invalid port mentioned durin gregistr or unregister of the notification
			ERROR_KEYNOTFOUND	= -400,	//Error caused during locating the registry keys
			ERROR_ABSOLUTE_PATH_REQUIRED	= -410,	//Error returned if path spedified is not an absolute path in some functions.
			ERROR_SEARCHCRITERIA_NOT_SUPPORTED	= -420,	//Search criteria not supported (also returned when resopnse is larger then searched size)
			ERROR_INVALID_SEARCH_CRITERIA	= -430,	//Invalid search criteria format passed during open session or getresultset.
			ERROR_DATABASE_FILE_NOT_FOUND	= -440,	//Database file not found.
			ERROR_DATABASE_IS_READ_ONLY	= -450,	//Database is opened in readonly mode.
			ERROR_TO_MANY_EVENT_CLIENTS	= -460,	//Max no of client limit reached.Exceeds total capapcity of 10 clients.
			ERROR_FILE_NOT_REMOVED	= -470,	//Object removed from database but file not removed.
			ERROR_INVALID_SORT_CRITERIA	= -480,	//Invalid sort criteria passed.
			ERROR_SERVICE_NOT_FOUND	= -490,	//Core Media Server Service not found
			ERROR_START_SERVICE_FAILED	= -500,	//Unable to start core media server service.
			ERROR_SEARCH_VALUE_INVALID	= -510,	//The value passed to some methods is invalid especially in context of search methods.
			ERROR_PLAYLIST_ALREADY_EXISTS	= -520,	//Playlist already exists error during creation of smart playlist
			ERROR_INVALID_OBJECT_TYPE	= -530,	//Error used to identify any invalid object type in any function in CMSDB layer
			ERROR_PLAYLIST_NOT_FOUND	= -540,	//used in the migration phase.
			ERROR_UPDATE_NOT_ALLOWED	= -550,	//Error thorown to identify block being added to playlist.
			ERROR_PLAYLIST_EMPTY	= -560,	//Pla ylist is empty
			ERROR_UNSUPPORTED_PLAYLIST_FORMAT	= -570,
			ERROR_PLAYLIST_READ_ERROR	= -580,
			ERROR_ON_FILE_DATA	= -560,
			ERROR_CANNOT_GET_VNAC_LIST	= -600,	//Cannot get laist of MAC addresses
			ERROR_EMPTY_MAC_LIST	= -601,	//Mac List is empty
			ERROR_FULL_MAC_LIST	= -602,	//Mac List is fully
			ERROR_INVALID_MAC_ADDRESS	= -603,	//Invalid MAC address
			ERROR_INVALID_MAC_LIST	= -604,	//Invalid MAC List
			ERROR_VNAC_CLIENT_ALREADY_REGISTERED	= -605,	//Client already registered
			ERROR_VNAC_CLIENT_REGN_FAILED	= -606,	//VNAC Client registration failed (may be due to some internal error)
			ERROR_VNAC_CLIENT_CANCELLED_REGN	= -607,	//VNAC Client cancelled registration
			ERROR_VNAC_INIT_FAILED	= -608,	//VNAC initialization failed
			ERROR_VNAC_MULTI_CLIENTS	= -609,	//Number of registering VNAC clients are larger than the MAC list size
			ERROR_VNAC_INVALID_CLIENT	= -610,	//Invalid VNAC client
			ERROR_VNAC_CLIENT_PWD_TIMEOUT	= -611,	//Password timeout for the VNAC clients
			ERROR_OMG_MODULE_NOT_AVAILABLE	= -612,	//OMG module not availble
			ERROR_CANNOT_GET_VNAC_PENDING_LIST	= -613,	//Cannot get the list of VNAC clients whose registration is penidng
			ERROR_INVALID_VNAC_PENDING_LIST	= -614,	//List of VNAC clients whose registration is pending is invalid
			ERROR_EMPTY_PENDING_LIST	= -615,	//The VNAC clients whose registration is pending is empty
			ERROR_FULL_PENDING_LIST	= -616,	//The VNAC clients whose registration is pending is full
			ERROR_MEDIAINFO_UNSUPPORTED_PROPERTY	= -700,	//Unsupported property by media info
			ERROR_MEDIAINFO_WRITE_ERROR	= -701,	//Media info is unable to write media artifacts
			ERROR_NULL_POINTER	= -702,	//Internal error due to null pointer
			ERROR_NO_FRINGE	= -703,	//File is not a frindge file.WARNING
			ERROR_FRINGE_ERROR	= -704,	//Error in getting fringe properties
			ERROR_OUT_OF_MEMORY	= -705,
			ERROR_CREATE_METADATA_ERROR	= -706,	//Error when trying to generate .dat file
			ERROR_GET_METADATA_ERROR	= -707,	//Error when trying to get the .dat file
		}		
	
		/// <summary>
		/// MediaMan stays null until Init is called; the locked methods throw before then.
		/// </summary>
		public GenericControl()
		{
		}

		/// <summary>
		/// Initialize to use this control.
		/// </summary>
		/// <returns>Success = true</returns>
		public bool Init()
		{
			bool bRet = true;

			try
			{
				// Create IMediaManager object.
				MediaMan = new MCGSWRAPPERLib.MediaManagerClass();

				// Execute initialize.
				MediaMan.Init();

				// VNAC Mode Enable/Disable Switch
				if( MediaMan.GetServerAccessMode() == (int)AccessMode.VnacEnabled )
				{

					try
					{

						// Setting Default Access mode:
						// Access to VNAC Enabled is Default.
						// If this call failed, setting is invalid.
						MediaMan.SetServerAccessMode( (int)AccessMode.VnacDisabled );

					}
					catch (COMException )
					{
						// Do Nothing.
					}

				}

			}
			catch (COMException )
			{
				// Any COM failure during creation or Init reports false. MediaMan may stay null if
				// the constructor threw, and every later lock(MediaMan) would then throw
				// ArgumentNullException.
				bRet = false;
			}

			return bRet;
		}

		/// <summary>
		/// End to use this control.
		/// </summary>
		/// <returns>Success = true</returns>
		public bool Exit()
		{
			bool bRet = true;

			try
			{
				if( MediaMan != null )
				{
					MediaMan.Exit();
				}
			}
			catch (COMException )
			{
				bRet = false;
			}

			return bRet;
		}

		/// <summary>
		/// Whether the service processing.
		/// </summary>
		/// <returns>Service processing = true</returns>
		public bool IsRunningServer()
		{
			bool bRet = false;

			try
			{
				if( MediaMan != null )
				{
					bRet = MediaMan.IsRunningServer();
				}
			}
			catch (COMException )
			{
				// Do nothing
			}

			return bRet;
		}

		/// <summary>
		/// The service begins.
		/// </summary>
		/// <returns>Success = true</returns>
		public bool StartServer()
		{
			bool bRet = false;

			try
			{
				if( MediaMan != null )
				{
					MediaMan.StartServer();
					bRet = true;
				}
			}
			catch (COMException )
			{
				// Do nothing
			}

			return bRet;
		}

		/// <summary>
		/// The service stops. 
		/// </summary>
		/// <returns>Success = true</returns>
		public bool StoptServer()
		{
			bool bRet = false;

			try
			{
				if( MediaMan != null )
				{
					MediaMan.StopServer();
					bRet = true;
				}
			}
			catch (COMException )
			{
				// Do nothing
			}

			return bRet;
		}

		/// <summary>
		/// Get access permission mode to the server.
		/// </summary>
		/// <returns>Mode</returns>
		public AccessMode GetServerAccessMode()
		{
			int mode = -1;

			// All access-list and playlist calls are serialized on the MediaMan instance, so
			// multi-step sequences such as a session with its reads are not interleaved across
			// threads.
			lock( MediaMan )
			{
				try
				{
					mode = MediaMan.GetServerAccessMode();
				}
				catch (COMException )
				{
					// Do nothing
				}
			}

			// On a COM failure the result is (AccessMode)-1, which callers must tell apart from
			// real modes.
			return (AccessMode)mode;
		}

		/// <summary>
		/// Gets the number of Access List.
		/// </summary>
		/// <returns>Number of Access List</returns>
		public int GetAccessListCount()
		{
			// -1 signals failure and is not a count.
			int count = -1;

			lock( MediaMan )
			{
				try
				{
					count = MediaMan.GetAccessListCount();
				}
				catch (COMException )
				{
					// Do nothing
				}
			}

			return count;
		}

		/// <summary>
		/// Gets the number of Access List allowed.
		/// </summary>
		/// <returns>Capacity of Access List</returns>
		public int GetAccessListLimit()
		{
			int count = -1;

			lock( MediaMan )
			{
				try
				{
					count = MediaMan.GetAccessListLimit();
				}
				catch (COMException )
				{
					// Do nothing
				}
			}

			return count;
		}

		/// <summary>
		///  Gets a Mac address from an ID in Access List.
		/// </summary>
		/// <param name="nMacAddressID"> Mac address ID </param>
		/// <returns>Mac address</returns>
		public string GetMacAddress(int nMacAddressID)
		{
			string mac = "";

			lock( MediaMan )
			{
				try
				{
					mac = MediaMan.GetMacAddress(nMacAddressID);
				}
				catch (COMException )
				{
					// Do nothing
				}
			}

			return mac;
		}

		/// <summary>
		/// Gets a status of a Mac address in Access List. 
		/// </summary>
		/// <param name="nMacAddressID"> Mac address ID </param>
		/// <returns>Status of Mac address</returns>
		public AccessMode GetMacAddressRegisteredMode(int nMacAddressID)
		{
			int mode = -1;

			lock( MediaMan )
			{
				try
				{
					mode = MediaMan.GetMacAddressRegisteredMode(nMacAddressID);
				}
				catch (COMException )
				{
					// Do nothing
				}
			}

			return (AccessMode)mode;
		}

		/// <summary>
		/// Registers a Mac address in Access List.
		/// </summary>
		/// <param name="sMacAddress"> Mac address </param>
		/// <param name="sMacAddresssName"> An alias of a Mac address </param>
		/// <returns>Success = true</returns>
		public bool AddToAccessList(string sMacAddress, string sMacAddresssName)
		{
			bool bRet = true;

			lock( MediaMan )
			{
				try
				{
					// Every address added through this method is registered with mode
					// RegisteredDiscoverable.
					MediaMan.AddToAccessList(sMacAddress, sMacAddresssName, (int)AccessMode.RegisteredDiscoverable);
				}
				catch (COMException e)
				{
					bRet = false;
				}
			}

			return bRet;
		}

		/// <summary>
		/// Whether there is a Mac address in Access List.
		/// </summary>
		/// <param name="sMacAddress"> Mac address </param>
		/// <returns>Is there a Mac address</returns>
		public bool IsMacAddressRegistered(string sMacAddress)
		{
			bool bRet = false;

			lock( MediaMan )
			{
				try
				{
					bRet = MediaMan.IsMacAddressRegistered(sMacAddress);
				}
				catch (COMException e)
				{
					// Do nothing
				}
			}

			return bRet;
		}

		/// <summary>
		/// Creates a playlist.
		/// </summary>
		/// <param name="playlistName"> The name of the playlist </param>
		/// <param name="avkeyword"> avkeyword </param>
		/// <param name="order"> The display order of the playlist </param>
		/// <returns>object ID</returns>
		public int CreatePlaylist(string playlistName, string avkeyword, int order)
		{
			int nObjectID = -1;
			int	nIndex = 0;
			int	nPreIndex = Int32.MinValue;

			lock( MediaMan )
			{
				while( true )
				{
					try
					{
	
						// The playlist is first created under the placeholder name nIndex as text;
						// the real title is set afterwards. When that name is taken, the next
						// index is tried.
						MediaMan.CreatePlaylist(nIndex.ToString(),false,out nObjectID);
						break;
					}
					catch (COMException e)
					{
						// Maybe duplication of ID
						ServerErrorCode eCode = ConvertErrorCode(e.ErrorCode);
						if( eCode == ServerErrorCode.ERROR_PLAYLIST_ALREADY_EXISTS )
						{
							nIndex++;
							// The loop ends when two ALREADY_EXISTS failures in a row leave
							// nObjectID unchanged, so it cannot retry forever. It then falls
							// through with whatever nObjectID holds, which may still be -1.
							if( nPreIndex == nObjectID )
							{
								break;
							}
							else
							{
								nPreIndex = nObjectID;
								continue;
							}
						}
						else if( eCode == ServerErrorCode.NOERROR )
						{
							break;
						}

						// Any error other than ALREADY_EXISTS or a zero code aborts creation and
						// returns -1 without setting title, keywords or order.
						return -1;
					}	// end catch
				}	// end while

				// If creation succeeded but any of these setters fails, the object is kept and its
				// ID is returned with only some settings applied.
				if( nObjectID != -1 )
				{
					try
					{
						// Set other settings.
						MediaMan.SetObjectTitle( nObjectID, playlistName );
						MediaMan.SetObjectKeywords( nObjectID, avkeyword );
						MediaMan.SetAudioObjectOrderOfPlaylist( nObjectID, order );
						MediaMan.UpdateObject( nObjectID );
					}
					catch (COMException e)
					{
						// Do nothing
					}
				}
			}
		
			return nObjectID;
		}

        /// <summary>
        /// Creates an ordinary playlist first, then marks it as an automatic one. If marking fails,
        /// the plain playlist still exists and its ID is returned.
        /// </summary>
        public int CreatePlaylist(string playlistName, string avkeyword, int order, SmartCondition condition)
        {
            int nObjectID = -1;

            nObjectID = CreatePlaylist(playlistName, avkeyword, order);

            // Checking here avoids calling SetSimplePlaylistInfo on the -1 that signals a failed
            // creation.
            if (nObjectID != -1)
            {
                // Set smart playlist info.
                try
                {
                    if (condition != SmartCondition.Unknown)
                    {
                        // The type numbers passed to SetSimplePlaylistInfo do not follow the enum
                        // order: WhatsNew uses 3 and RecentlyListen uses 2. Keep each case paired
                        // with its number.
                        switch (condition)
                        {
                            case SmartCondition.BestListenSongs:
                                MediaMan.SetSimplePlaylistInfo(nObjectID, 1, "");
                                break;

                            case SmartCondition.WhatsNewSongs:
                                MediaMan.SetSimplePlaylistInfo(nObjectID, 3, "");
                                break;

                            case SmartCondition.RecentlyListenSongs:
                                MediaMan.SetSimplePlaylistInfo(nObjectID, 2, "");
                                break;

                            case SmartCondition.NonListenSongs:
                                MediaMan.SetSimplePlaylistInfo(nObjectID, 4, "");
                                break;

                            default:
                                break;
                        }
                    } // end if
                }
                catch (COMException e)
                {
                }
            }

            return nObjectID;
        }

		/// <summary>
		/// Deletes a playlist.
		/// </summary>
		/// <param name="nObjectID"> object ID </param>
		public bool RemovePlaylist(int nObjectID)
		{
			bool bRet = true;

			lock( MediaMan )
			{
				try
				{
					// The second argument is the container to remove from; here the fixed value 2
					// is passed for a playlist.
					MediaMan.RemoveObject(	nObjectID,	2 );
				}
				catch (COMException e)
				{
					bRet = false;
				}
			}

			return bRet;
		}

		/// <summary>
		/// Changes a playlist.
		/// </summary>
		/// <param name="nObjectID"> object ID </param>
		public bool ModifiedPlaylist(int nObjectID, string avkeyword)
		{
			bool bRet = true;

			lock( MediaMan )
			{
				try
				{
					MediaMan.SetObjectKeywords( nObjectID, avkeyword );
					MediaMan.UpdateObject( nObjectID );
				}
				catch (COMException e)
				{
					bRet = false;
				}
			}

			return bRet;
		}

		/// <summary>
		/// Deletes a track in the playlist.
		/// </summary>
		/// <param name="nTrackID"> object ID </param>
		public bool RemoveTrackOfPlaylist(int nTrackID, int nPlaylistID)
		{
			bool bRet = true;

			lock( MediaMan )
			{
				// Delete HiLinkTrack.
				try
				{
					// Removes the track from the given playlist only, passing the playlist as the
					// container.
					MediaMan.RemoveObject(	nTrackID,	nPlaylistID );
				}
				catch (COMException e)
				{
					bRet = false;
				}
			}

			return bRet;
		}

		/// <summary>
		/// Getting an ID of Favroite playlist.
		/// </summary>
		/// <param name="sProfileID"> Profile ID </param>
		/// <returns>Object ID of Favroite playlist</returns>
		public int GetFavoritePlaylistID(string sProfileID)
		{
			int nPlaylistID;
			int nResultCount = 0;

			int nPlaylistLastPlaylistID = -1;

			string sAvkeyword = "upnp:class derivedfrom \"object.container.playlistContainer.avMusicPlaylist\"";
			// The profile ID is placed inside the quoted search value as is. A quote inside it
			// would change the search criteria.
			sAvkeyword = sAvkeyword + " and av:keyword contains \"" + sProfileID + "\"";
			sAvkeyword = sAvkeyword + " and av:keyword contains \"FAVORITE\"";

			int nIndex;

			lock( MediaMan )
			{
				try
				{
				// Search favorite playlist. 
				nPlaylistID = MediaMan.OpenSearchSession( 0, 0, sAvkeyword, out nResultCount );
				// On zero matches the search session is closed before returning.
				if( nResultCount == 0 )
				{
					MediaMan.CloseSession( nPlaylistID );
					// -1 means no favourite playlist exists for this profile.
					return nPlaylistLastPlaylistID;
				}

				// When several favourite playlists match, only the last ID returned by the session
				// is kept.
				for( nIndex = 0; nIndex < nResultCount; nIndex++ )
				{
					nPlaylistLastPlaylistID = MediaMan.GetNextObjectId( nPlaylistID );
				}

				MediaMan.CloseSession( nPlaylistID );
				}
				catch (COMException e)
				{
					// Do nothing
				}
			}	// end lock
	
			return nPlaylistLastPlaylistID;
		}

		/// <summary>
		/// Getting an ID of Track.
		/// </summary>
		/// <param name="sItemRes"> Audio track source path </param>
		/// <returns>ID of Track.</returns>
		public int GetTrackID(string sItemRes)
		{
			int nTargetTrackID = -1;

			lock( MediaMan )
			{
				try
				{
					nTargetTrackID = MediaMan.GetObjectIdByResUrl(sItemRes);
				}
				catch (COMException e)
				{
					// Do nothing
				}
			}

			return nTargetTrackID;
		}

		/// <summary>
		/// Registering Favorite.
		/// </summary>
		/// <param name="nPlaylistID"> A playlist ID </param>
		/// <param name="nPlaylistLastTrackID"> The last track ID of a playlist </param>
		/// <param name="nTrackID"> Track ID </param>
		/// <returns>Success = true</returns>
		public bool RegistFavorite(int nPlaylistID, int nPlaylistLastTrackID, int nTrackID)
		{
			bool bRet = true;

			int nOrder;
			int nIndex;
			int nKey;
			int nSearchID;
			int nSearchCount;

			// Get point information on after the last track in the playlist.
			lock( MediaMan )
			{
				try
				{
					if( nPlaylistLastTrackID != -1 )
					{
						nOrder = MediaMan.GetObjectPlaylistOrder( nPlaylistLastTrackID, nPlaylistID );
					}
					else
					{
						// With no last track the playlist is treated as empty, so the new track
						// gets order 1.
						nOrder = 0;
					}

					// -1 is the value GetTrackID returns on failure, so it is reported as false
					// instead of being added.
					if( nTrackID != -1 )
					{
						// An order of Int32.MaxValue on the last track means there is no room to
						// append at max + 1. The whole playlist is renumbered to 1..n in browse
						// order, and the new track then goes at n + 1.
						if( nOrder == Int32.MaxValue )	// point information of EOF ?
						{
							nSearchID = MediaMan.OpenBrowseSession( nPlaylistID, 0, out nSearchCount );
							for( nIndex=0; nIndex < nSearchCount; nIndex++ )
							{
								nKey = MediaMan.GetNextObjectId( nSearchID );
								MediaMan.SetObjectPlaylistOrder( nKey, nPlaylistID, nIndex + 1 );
								MediaMan.UpdateObject( nKey );
							}

							MediaMan.CloseSession( nSearchID );
							// After renumbering, the last used order equals the track count. For
							// example, with 3 tracks they become 1, 2, 3 and the new track gets 4.
							nOrder = nSearchCount;
						}

						// Regist Track
						MediaMan.AddObjectToPlaylist( nPlaylistID, nTrackID );
						MediaMan.SetObjectPlaylistOrder( nTrackID, nPlaylistID, nOrder + 1 );
						MediaMan.UpdateObject( nTrackID );
					}
					else
					{
						bRet = false;
					}
				}
				catch (COMException e)
				{
					bRet = false;
				}
			}

			return bRet;
		}

		/// <summary>
		/// The move of Favorite.
		/// </summary>
		/// <param name="nPlaylistID"> A playlist ID </param>
		/// <param name="nPlaylistLastTrackID"> The last track ID of a playlist </param>
		/// <param name="nTrackID"> Track ID </param>
		/// <returns>Success = true</returns>
		public bool MoveFavorite(int nPlaylistID, int nPlaylistLastTrackID, int nTrackID)
		{
			bool bRet = true;

			int nOrder;
			int nIndex;
			int nKey;
			int nSearchID;
			int nSearchCount;

			// Get point information on after the last track in the playlist.
			lock( MediaMan )
			{
				try
				{
					if( nPlaylistLastTrackID != -1 )
					{
						nOrder = MediaMan.GetObjectPlaylistOrder( nPlaylistLastTrackID, nPlaylistID );
					}
					else
					{
						nOrder = 0;
					}

					if( nTrackID != -1 )
					{
						// Same renumbering as in RegistFavorite: the end order has no room left,
						// so the playlist is compacted to 1..n first.
						if( nOrder == Int32.MaxValue )	// point information of EOF ?
						{
							nSearchID = MediaMan.OpenBrowseSession( nPlaylistID, 0, out nSearchCount );
							for( nIndex=0; nIndex < nSearchCount; nIndex++ )
							{
								nKey = MediaMan.GetNextObjectId( nSearchID );
								MediaMan.SetObjectPlaylistOrder( nKey, nPlaylistID, nIndex + 1 );
								MediaMan.UpdateObject( nKey );
							}

							MediaMan.CloseSession( nSearchID );
							nOrder = nSearchCount;
						}

						// A move only reassigns the order to just after the current last track.
						// The track must already be in the playlist, since nothing adds it here.
						MediaMan.SetObjectPlaylistOrder( nTrackID, nPlaylistID, nOrder + 1 );
						MediaMan.UpdateObject( nTrackID );
					}
					else
					{
						bRet = false;
					}
				}
				catch (COMException e)
				{
					bRet = false;
				}
			}

			return bRet;
		}
 
		/// <summary>
		/// Deletes a track in the Favorite playlist. 
		/// The Favorite playlist is created again, when the track in the Favorite playlist disappears. 
		/// </summary>
		/// <param name="sProfileID"> Profile ID </param>
		/// <param name="sItemRes"> Audio track source path </param>
		/// <param name="nPlaylistID"> The ID of a playlist related to Favorite </param>
		/// <param name="nTrackID"> The ID of a track related to Favorite </param>
		/// <param name="nNewPlaylistID"> A new playlist ID </param>
		/// <returns>Success = true</returns>
		public bool UnregistFavorite(string sProfileID, string sItemRes, out int nPlaylistID, out int nTrackID, out int nNewPlaylistID)
		{
			bool bRet = true;

			int nDb;
			int nIndex;
			int nOrder;
			nPlaylistID = -1;
			nTrackID = -1;
			int nResultCount = 0;

			string sAvkeyword = "upnp:class derivedfrom \"object.container.playlistContainer.avMusicPlaylist\"";
			sAvkeyword = sAvkeyword + " and av:keyword contains \"" + sProfileID + "\"";
			sAvkeyword = sAvkeyword + " and av:keyword contains \"FAVORITE\"";

			nNewPlaylistID = -1;

			lock( MediaMan )
			{
				try
				{
					nDb = MediaMan.OpenSearchSession( 0, 0, sAvkeyword, out nResultCount );
					if( nResultCount == 0 )
					{
						// The session is closed before returning; the out values stay at -1.
						MediaMan.CloseSession( nDb );
						return false;
					}

					// As in GetFavoritePlaylistID, the last matching playlist is the one used.
					for( nIndex = 0; nIndex < nResultCount; nIndex++ )
					{
						nPlaylistID = MediaMan.GetNextObjectId( nDb );
					}

					MediaMan.CloseSession( nDb );

					nTrackID = MediaMan.GetObjectIdByResUrl( sItemRes );
					nOrder = MediaMan.GetObjectPlaylistOrder( nTrackID, nPlaylistID );
					// An order of zero or less is taken to mean the track is not in this playlist,
					// so nothing is removed.
					if( nOrder <= 0)
					{
						return false;
					}

					// Save the information.
					string	sTitle = MediaMan.GetObjectTitle( nPlaylistID );
					int nPlayorder = MediaMan.GetAudioObjectOrderOfPlaylist(nPlaylistID);
					string sKeywords = MediaMan.GetObjectKeywords( nPlaylistID );

					// Remove the track.
					MediaMan.RemoveObject( nTrackID, nPlaylistID );

					try
					{ 
						// This probe only tests whether the playlist still exists.
						// ERROR_OBJECT_NOT_FOUND means it went away with its last track and is
						// recreated. Any other error is ignored and still counts as success.
						MediaMan.GetObjectTitle( nPlaylistID );
					}
					catch (COMException e)
					{
						ServerErrorCode eCode = ConvertErrorCode(e.ErrorCode);
						if( eCode == ServerErrorCode.ERROR_OBJECT_NOT_FOUND )
						{
							// Re-Create the playlist.
							nNewPlaylistID = CreatePlaylist( 
								sTitle, sKeywords, 
								nPlayorder);
						}
					}
				}
				catch (COMException e)
				{
					bRet = false;
				}
			}

			return bRet;
		}

		/// <summary>
		/// Get Metadata information of the track.
		/// </summary>
		/// <param name="nTrackID"> Track ID </param>
		/// <param name="attribute"> Attributes </param>
		public string GetTrackMetadata(int nTrackID, MCGSWRAPPERLib.ATTRIBUTE attribute)
		{
			string sData = "";

			lock( MediaMan )
			{
				try
				{
					// The object list is reset before each attribute read. An empty string is
					// returned on failure as well as for an empty value.
					MediaMan.ResetObjectList();
					sData = MediaMan.GetObjectAttributeValue(nTrackID, (int)attribute);
				}
				catch (COMException e)
				{
					// Does nothing.
				}
			}

			return sData;
		}

		private ServerErrorCode ConvertErrorCode( int erroCode )
		{
			ServerErrorCode eCode;
			if( erroCode == 0 )
			{
				eCode = ServerErrorCode.NOERROR;
			}
			else
			{
				// COM error codes arrive as HRESULTs offset from 0x80040200; subtracting that base
				// and negating maps them onto the enum. Example: 0x80040200 + 520 maps to -520,
				// which is ERROR_PLAYLIST_ALREADY_EXISTS. A code outside the table yields an
				// unnamed enum value, and comparisons against named members then fail.
				eCode = (ServerErrorCode)(-1 * ( erroCode - unchecked((int)0x80040200) ));
			}

			return eCode;
		}
	}
}
