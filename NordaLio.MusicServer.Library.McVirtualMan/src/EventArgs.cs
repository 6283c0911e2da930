namespace NordaLio.MusicServer.Library.McVirtualMan
{
	#region StatusChangeEventHandler
	/// <summary>
	/// PlayStatus変更通知のためのイベントハンドラのデリゲート
	/// </summary>
	public delegate void StatusChangeEventHandler(object sender, StatusChangeEventArgs args);
	#endregion

	#region StationChangeEventHandler
	/// <summary>
	/// ステーション変更通知のためのイベントハンドラのデリゲート
	/// </summary>
	public delegate void StationChangeEventHandler(object sender, StationChangeEventArgs args);
	#endregion

	#region ManualDeviceRegisterEventHandler
	/// <summary>
	/// ExecManualDeviceRegisterの通知のデリゲート
	/// </summary>
	public delegate void ManualDeviceRegisterEventHandler(object sender, ManualDeviceRegisterEventArgs args);
	#endregion

	#region ConvEventHandler
	/// <summary>
	/// コンバート通知のためのイベントハンドラのデリゲート
	/// </summary>
	public delegate void ConvEventHandler(object sender, ConvEventArgs args);
	#endregion

	#region DeviceChangeEventHandler
	/// <summary>
	/// デバイス状態変化通知のためのイベントハンドラのデリゲート
	/// </summary>
	public delegate void DeviceChangeEventHandler(object sender, DeviceChangeEventArgs args);
	#endregion

	#region FolderChangeEventHandler
	/// <summary>
	/// フォルダ変更通知のためのイベントハンドラのデリゲート
	/// </summary>
	public delegate void FolderChangeEventHandler(object sender, FolderChangeEventArgs args);
	#endregion

	#region ImportEventHandler
	/// <summary>
	/// 取込み通知のためのイベントハンドラのデリゲート
	/// </summary>
	public delegate void ImportEventHandler(object sender, ImportEventArgs args);
	#endregion

	#region PlayTimerEventHandler
	/// <summary>
	/// 再生時間通知のためのイベントハンドラのデリゲート
	/// </summary>
	public delegate void PlayTimerEventHandler(object sender, PlayTimerEventArgs args);
	#endregion

	#region ServerStatusEventHandler
	/// <summary>
	/// サーバー状態通知のためのイベントハンドラのデリゲート
	/// </summary>
	public delegate void ServerStatusEventHandler(object sender, ServerStatusEventArgs args);
	#endregion

	#region SuperviseProcEventHandler
	/// <summary>
	/// 取込み監視通知のためのイベントハンドラのデリゲート
	/// </summary>
	public delegate void SuperviseProcEventHandler(object sender, SuperviseProcEventArgs args);
	#endregion

	#region UpdateEventHandler
	/// <summary>
	/// 更新通知のためのイベントハンドラのデリゲート
	/// </summary>
	public delegate void UpdateEventHandler(object sender, UpdateEventArgs args);
	#endregion

	#region WMFErrEventHandler
	/// <summary>
	/// WMFエラー通知のためのイベントハンドラのデリゲート
	/// </summary>
	public delegate void WMFErrEventHandler(object sender, WMFErrEventArgs args);
	#endregion

	#region WebPlayTimerEventHandler
	/// <summary>
	/// WebRadio再生時間通知のためのイベントハンドラのデリゲート
	/// </summary>
	public delegate void WebPlayTimerEventHandler(object sender, WebPlayTimerEventArgs args);
	#endregion
}
