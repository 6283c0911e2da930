// TEMPORARY compile shell of the managed stand-in for the COM class MediaManagerClass (replaced by the real stand-in).
using System;

namespace MCGSWRAPPERLib
{
	public class MediaManagerClass : IMediaManager, MediaManager
	{
		public event _IMediaManagerEvents_ResultManualDeviceRegistrationEventHandler ResultManualDeviceRegistration;
		public virtual void Init() { throw new NotImplementedException(); }
		public virtual void Exit() { throw new NotImplementedException(); }
		public virtual string GetVirsion() { throw new NotImplementedException(); }
		public virtual string GetSupportedFileTypes( int nMediaType) { throw new NotImplementedException(); }
		public virtual void StartServer() { throw new NotImplementedException(); }
		public virtual void StopServer() { throw new NotImplementedException(); }
		public virtual bool IsRunningServer() { throw new NotImplementedException(); }
		public virtual void EnableClient( string strClientMacAddress) { throw new NotImplementedException(); }
		public virtual void DisableClient( string strClientMacAddress) { throw new NotImplementedException(); }
		public virtual void AddFileMetadata( string strFilename) { throw new NotImplementedException(); }
		public virtual void RemoveFileMetadata( string strFilename) { throw new NotImplementedException(); }
		public virtual void RemoveFileAndMetadata( string strFilename) { throw new NotImplementedException(); }
		public virtual int GetObjectIdByFilename( string strFilename) { throw new NotImplementedException(); }
		public virtual string GetFilenameByObjectId( int nObjectId) { throw new NotImplementedException(); }
		public virtual int RepairBrokenLinks() { throw new NotImplementedException(); }
		public virtual string GetFirstPropertyDesc( int nPropertyMediaType) { throw new NotImplementedException(); }
		public virtual string GetNextPropertyDesc( int nPropertyMediaType) { throw new NotImplementedException(); }
		public virtual void SetMaxCount( int nMaxCount) { throw new NotImplementedException(); }
		public virtual void SetSortAttribute( int nSortAttributeId, int nPriority, bool bAscending) { throw new NotImplementedException(); }
		public virtual int OpenBrowseSession( int nContainerId, int nStartingIndex, out int nNumberOfObjects) { throw new NotImplementedException(); }
		public virtual int OpenSearchSession( int nContainerId, int nStartingIndex, string strSearchString, out int nNumberOfObjects) { throw new NotImplementedException(); }
		public virtual void CloseSession( int handle) { throw new NotImplementedException(); }
		public virtual int BrowseGetNumberOfObjects( int nContainerId) { throw new NotImplementedException(); }
		public virtual int SearchGetNumberOfObjects( int nContainerId, string strSearchString) { throw new NotImplementedException(); }
		public virtual int GetNextObjectId( int handle) { throw new NotImplementedException(); }
		public virtual int GetNumberOfObjectAttributes( int nObjectId) { throw new NotImplementedException(); }
		public virtual int GetObjectAttributeName( int nObjectId, int nIndex) { throw new NotImplementedException(); }
		public virtual string GetObjectAttributeValue( int nObjectId, int nAttributeId) { throw new NotImplementedException(); }
		public virtual void SetObjectTitle( int nObjectId, string strTitle) { throw new NotImplementedException(); }
		public virtual void SetObjectDescription( int nObjectId, string strDescription) { throw new NotImplementedException(); }
		public virtual void SetObjectLongDescription( int nObjectId, string strLongDescription) { throw new NotImplementedException(); }
		public virtual void SetObjectAlbum( int nObjectId, string strAlbum) { throw new NotImplementedException(); }
		public virtual void SetObjectAuthor( int nObjectId, string strAuthor) { throw new NotImplementedException(); }
		public virtual void SetObjectDate( int nObjectId, string strDate) { throw new NotImplementedException(); }
		public virtual void SetObjectGenre( int nObjectId, string strGenre) { throw new NotImplementedException(); }
		public virtual void SetObjectKeywords( int nObjectId, string strCVSKeywords) { throw new NotImplementedException(); }
		public virtual void UpdateObject( int nObjectId) { throw new NotImplementedException(); }
		public virtual int GetObjectType( int nObjectId) { throw new NotImplementedException(); }
		public virtual int GetObjectMediaType( int nObjectId) { throw new NotImplementedException(); }
		public virtual string GetObjectTitle( int nObjectId) { throw new NotImplementedException(); }
		public virtual string GetObjectDescription2( int nObjectId) { throw new NotImplementedException(); }
		public virtual string GetObjectLongDescription( int nObjectId) { throw new NotImplementedException(); }
		public virtual string GetObjectAlbum( int nObjectId) { throw new NotImplementedException(); }
		public virtual string GetObjectAuthor( int nObjectId) { throw new NotImplementedException(); }
		public virtual string GetObjectDate( int nObjectId) { throw new NotImplementedException(); }
		public virtual string GetObjectGenre( int nObjectId) { throw new NotImplementedException(); }
		public virtual string GetObjectRegisteredDateTime( int nObjectId) { throw new NotImplementedException(); }
		public virtual string GetObjectModifiedDateTime( int nObjectId) { throw new NotImplementedException(); }
		public virtual string GetObjectCodec( int nObjectId) { throw new NotImplementedException(); }
		public virtual string GetObjectKeywords( int nObjectId) { throw new NotImplementedException(); }
		public virtual int GetObjectSize( int nObjectId) { throw new NotImplementedException(); }
		public virtual int GetObjectDuration( int nObjectId) { throw new NotImplementedException(); }
		public virtual int OpenValueList( int nAttributeId, int nMediaType, out int nCount) { throw new NotImplementedException(); }
		public virtual string GetAttributeValue( int nHandle, int nIndex) { throw new NotImplementedException(); }
		public virtual string GetNextAttributeValue( int nHandle) { throw new NotImplementedException(); }
		public virtual void CloseValueList( int nHandle) { throw new NotImplementedException(); }
		public virtual void RemoveObject( int nObjectId, int nParentId) { throw new NotImplementedException(); }
		public virtual void SetServerAccessMode( int nModeFlag) { throw new NotImplementedException(); }
		public virtual int GetServerAccessMode() { throw new NotImplementedException(); }
		public virtual void AddToAccessList( string macAddress, string macName, int nRegFlag) { throw new NotImplementedException(); }
		public virtual void RemoveFromAccessList( int nMacAddressID) { throw new NotImplementedException(); }
		public virtual int GetAccessListCount() { throw new NotImplementedException(); }
		public virtual int GetAccessListLimit() { throw new NotImplementedException(); }
		public virtual string GetMacAddress( int nMacAddessID) { throw new NotImplementedException(); }
		public virtual string GetMacAddressName( int nMacAddressID) { throw new NotImplementedException(); }
		public virtual int GetMacAddressRegisteredMode( int nMacAddressID) { throw new NotImplementedException(); }
		public virtual int GetMacAddressNameAttribute( int nMacAddressID) { throw new NotImplementedException(); }
		public virtual bool IsMacAddressRegistered( string macAddress) { throw new NotImplementedException(); }
		public virtual bool GetNetworkVisibility() { throw new NotImplementedException(); }
		public virtual void SetNetworkVisibility( bool nVisibility) { throw new NotImplementedException(); }
		public virtual void StartManualDeviceRegistration( bool bPwdNeeded) { throw new NotImplementedException(); }
		public virtual int GetManualDeviceRegistrationStatus() { throw new NotImplementedException(); }
		public virtual void CancelManualDeviceRegistration() { throw new NotImplementedException(); }
		public virtual void SetAccessListLimit( int nLimit) { throw new NotImplementedException(); }
		public virtual int GetAudioObjectTrackNumber( int nObjectId) { throw new NotImplementedException(); }
		public virtual string GetAudioObjectArtist( int nObjectId) { throw new NotImplementedException(); }
		public virtual short GetAudioObjectBitsPerSample( int nObjectId) { throw new NotImplementedException(); }
		public virtual int GetAudioObjectBitRate( int nObjectId) { throw new NotImplementedException(); }
		public virtual int GetAudioObjectSampleFrequency( int nObjectId) { throw new NotImplementedException(); }
		public virtual short GetAudioObjectNrAudioChannels( int nObjectId) { throw new NotImplementedException(); }
		public virtual string GetAudioObjectRelation( int nObjectId) { throw new NotImplementedException(); }
		public virtual string GetAudioObjectCreator( int nObjectId) { throw new NotImplementedException(); }
		public virtual void SetAudioObjectArtist( int nObjectId, string strArtist) { throw new NotImplementedException(); }
		public virtual void SetAudioObjectCreator( int nObjectId, string strCreator) { throw new NotImplementedException(); }
		public virtual void SetAudioObjectRelation( int nObjectId, string strRelation) { throw new NotImplementedException(); }
		public virtual void SetAudioObjectTrackNumber( int nObjectId, int nTrackNumber) { throw new NotImplementedException(); }
		public virtual int OpenArtistList(out int nCount) { throw new NotImplementedException(); }
		public virtual int OpenGenreList(out int nCount) { throw new NotImplementedException(); }
		public virtual void CreatePlaylist( string strName, bool nRestricted, out int nPlaylistId) { throw new NotImplementedException(); }
		public virtual void AddObjectToPlaylist( int nPlaylistId, int nObjectId) { throw new NotImplementedException(); }
		public virtual int GetObjectPlaylistOrder( int nObjectId, int nPlaylistId) { throw new NotImplementedException(); }
		public virtual void SetObjectPlaylistOrder( int nObjectId, int nPlaylistId, int nPlaylistOrder) { throw new NotImplementedException(); }
		public virtual void ImportPlaylist( string strPlayListPath, string strName, bool nRestricted, out int nPlaylistId) { throw new NotImplementedException(); }
		public virtual int GetAudioObjectOrderOfPlaylist( int nObjectId) { throw new NotImplementedException(); }
		public virtual void SetAudioObjectOrderOfPlaylist( int nObjectId, int nPlaylistOrder) { throw new NotImplementedException(); }
		public virtual int GetObjectIdByResUrl( string strResUrl) { throw new NotImplementedException(); }
		public virtual int GetAudioObjectPlayingCount( int nObjectId) { throw new NotImplementedException(); }
		public virtual string GetAudioObjectLastPlayDateTime( int nObjectId) { throw new NotImplementedException(); }
		public virtual void GetMacRegisteredDatetime( int nMacAddressID, out int wkYear, out int wkMonth, out int wkDate, out int wkHour, out int wkMinute, out int wkSecond) { throw new NotImplementedException(); }
		public virtual void SetMacAddressNameAttribute( int nMacAddressID, int nAttribute) { throw new NotImplementedException(); }
		public virtual void SetDefaultClientName( string MacAddrName, int nMacNameAttri) { throw new NotImplementedException(); }
		public virtual void AddLocalNameToAccessList( string macAddress, string macName, int nRegFlag) { throw new NotImplementedException(); }
		public virtual string GetMacAddressLocalName( int nMacAddressID) { throw new NotImplementedException(); }
		public virtual void SetSimplePlaylistInfo( int nPlaylistId, int PlaylistType, string PlaylistSearchText) { throw new NotImplementedException(); }
		public virtual void SetAudioObjectPlayingCount( int nObjectId, int nPlayingCount) { throw new NotImplementedException(); }
		public virtual void SetAudioObjectLastPlayDateTime( int nObjectId, string strLastPlayDateTime) { throw new NotImplementedException(); }
		public virtual void SetObjectAttributeValue( int nObjectId, int nAttributeId, string sAttributeValue) { throw new NotImplementedException(); }
		public virtual void RemoveFromPendingList( int nMacAddressID) { throw new NotImplementedException(); }
		public virtual void ClearPendingList() { throw new NotImplementedException(); }
		public virtual int GetPendingListCount() { throw new NotImplementedException(); }
		public virtual int GetPendingListLimit() { throw new NotImplementedException(); }
		public virtual void SetPendingListLimit( int nLimit) { throw new NotImplementedException(); }
		public virtual string GetPendingMacAddress( int nMacAddressID) { throw new NotImplementedException(); }
		public virtual string GetPendingMacAddressName( int nMacAddressID) { throw new NotImplementedException(); }
		public virtual string GetPendingMacAddressLocalName( int nMacAddressID) { throw new NotImplementedException(); }
		public virtual void GetMacPendingDatetime( int nMacAddressID, out int wkYear, out int wkMonth, out int wkDate, out int wkHour, out int wkMinute, out int wkSecond) { throw new NotImplementedException(); }
		public virtual bool IsMacAddressPending( string macAddress) { throw new NotImplementedException(); }
		public virtual void MovePendingMacToAccessList( int nMacAddressID) { throw new NotImplementedException(); }
		public virtual void MoveAccessListMacToPendingList( int nMacAddressID) { throw new NotImplementedException(); }
		public virtual int GetSimplePlaylistInfo( int nPlaylistId, out string PlaylistSearchText) { throw new NotImplementedException(); }
		public virtual void ResetObjectList() { throw new NotImplementedException(); }
		public virtual void SetMissingData( string sAlbum, string sArtist, string sGenre) { throw new NotImplementedException(); }
		public virtual void AddPCMFileMetadata( string strFilename, short nNrAudioChannels, short nBitPerSample, int nSampleFrequency) { throw new NotImplementedException(); }
	}
}
