/*
 * Receives named string messages, such as button, pause, download, torch and video events, and
 * turns each one into public static fields, scene loads or calls on UIBinding. Other code reads
 * those static fields, so the flags set here (scanning, favourites, full-screen video, removal,
 * resume) stay set until some reader changes them. Awake stores the single instance and keeps its
 * GameObject alive across scene loads. Scenes are loaded by build index: 0 from LoadTabBar, 1 from
 * the history and favourites handlers, 3 from LoadAbout. The screenshot path and the two XML
 * helpers build a "||"-separated description of a scanned node from child elements at fixed
 * positions.
 */
using UnityEngine; 
using System;
using System.Text;
using System.Globalization;
using System.Xml;

public class MessageReciever : MonoBehaviour {
	
	/// <summary>
	/// Set by Awake and read through getMessageReceiverObj; if a second instance runs Awake, it
	/// replaces the first here.
	/// </summary>
	static MessageReciever messageReciever;
	
	/****** gloabal variables *****/
	
	// condition used for printf debugging
	public static bool    m_LogInfo = false;
	
	/* http related */
	public static string  currStatusLbl = "";
	
	public static string  prevStatusLbl = "";
	
	/// <summary>
	/// Progress values written only by updateCounters, from the second and first comma fields of
	/// its message.
	/// </summary>
	public static int 	  numOfDownloads = 0;
	
	public static int  	  totalNUmOfChunks = 0;
	
	public static bool shouldAddToFavourite = false;
	
	/* unity scene graph and AR camera restructuring */
	public static string  currSelectedMarkerName 		= "";
	public static string  previousFoundMarkerName;
	public static string  previousLostMarkerName 		= "";
	
	public static bool    isLostCalledManually 	= false; 
	
	/* AR camera */
	public static int     avalableMarkerCounts = 0;
	
	/* download related */
	public static int currBundleID = 0; // this is used as the identifcation bundle for sending the server updated resource counts
	
	/* AR camera */
	public static bool shouldSendNextCamFrame  = true;
	
	/// <summary>
	/// Passed unchanged as the second argument of every UIBinding.SnapShotReady call in this class.
	/// </summary>
	public static string currentTranslationValues = "0,0,0";
	
	
	public static int cameraFocusSettleDownIntervalInFrames = 96; // approx. 2 sec for a 48 fps camera
	
	public static string currentDownloadingDatasetName;
	public static string currentDatasetDownloadStatus;
	
	public static string currentAssetbundleDownloadStatus;
	public static string currentAssetbundleName;
	
	/* twitter related */
	public static XmlNode currentScannedNode = null;
	
	/* AR Camera*/
	public static string getTrackedNodeForMarkerNameString;
	
	/// <summary>
	/// Written only by SetTourch.
	/// </summary>
	public static bool isTourchOn = false;
	
	/* video play-back realted */
	public static bool EnableVideoDoneBtn = false;
	
	public static bool isVideoInFullScreen = false;

	public static string internalMarkerName;
	
	public static bool isFSVDoneButtonPressed = false;
	
	public static bool isFSVPlayButtonPressed = false;
	
	public static float saveSeekPositionOnPause;
	
	/// <summary>
	/// Both start at -1 and change only when the native handlers at the end of the class parse a
	/// position.
	/// </summary>
	public static float volumeCntrlSeekPositon 	= -1;
	public static float playCntrlSeekPositon 	= -1;
	
	public static bool isRemoveCurrentVideoObj = false;
	
	/* misc*/
	public static bool isOnResumeCalledFromNative = false;
	
	/* splash Screen */
	public static bool isActivateScanning = false;
	
	public static bool isDeactivateScanning = false;
	
	/* 3D object related */
	public static bool is3DObjectInPullAwayMode = false;
	public static string currentPullAwayMode3DMarkerName;
	
	public static bool isAssetBundleDownloading = false;
	
	public static GameObject Resource3DObject = null;
	
	public static bool isInHistory = false;
	
	/// <summary>
	/// Both arrays are set back to null by LoadHistory before it loads scene 1.
	/// </summary>
	public static string[] buttonTitles = null;
	public static string[] buttonUrls   = null;
	
	/*  email related */
	public static string[] splitedEmailArray = null;
	
	public static bool applicationPausedOnVideo = false;
	
	public static bool playSplashVideo = false;

	/// <summary>
	/// DontDestroyOnLoad keeps this object, and the static instance pointing at it, valid through
	/// the LoadLevel calls made by the handlers below.
	/// </summary>
	public void Awake () {
		
		messageReciever = this;
		DontDestroyOnLoad(gameObject);
	}
	
	/// <summary>
	/// Returns null until some instance has run Awake.
	/// </summary>
	public static MessageReciever getMessageReceiverObj()
	{
		return messageReciever;
	}
	public void markerSelected(string markerName)
	{
		Debug.Log("@@@ MessageReciever::markerSelected():markerName = " + markerName);
	}
	
	/// <summary>
	/// Only the exact text "ON" turns the torch flag on; "on", null or any other value turns it
	/// off.
	/// </summary>
	public void SetTourch(string tourchOnOff)
	{
		Debug.Log("@@@ MessageReciever::SetTourch():tourch=" + tourchOnOff);
		if(String.Compare(tourchOnOff,"ON") == 0)
			isTourchOn = true;
		else
			isTourchOn = false;
	}
	public void cameraBtn()
	{
		Debug.Log("@@@ MessageReciever::cameraBtn()");
		Debug.Log("Camera Btn CLicked");
	}
	
	public void favourites()
	{
		Debug.Log("@@@ MessageReciever::favourites()");
		Debug.Log("favourites Btn CLicked");
	}
	
	public void history()
	{
		Debug.Log("@@@ MessageReciever::history()");
		Debug.Log("history Btn CLicked");	
	}
	
	public void settings()
	{
		Debug.Log("@@@ MessageReciever::settings()");
		Debug.Log("settings Btn CLicked");
	}

	public void More()
	{
		Debug.Log("@@@ MessageReciever::More()");
		Debug.Log("more Btn CLicked");	
	}
	
	public void facebook()
	{
		Debug.Log("@@@ MessageReciever::facebook()");
		Debug.Log("facebook Btn CLicked");
	}
	public void twitter(string screenName)
	{
		Debug.Log("@@@ MessageReciever::twitter():screenName = " + screenName);
		ScreenShot("twitter",screenName);
		Debug.Log("twitter Btn CLicked");
	}
	
	
	public void buyItKnow()
	{
		Debug.Log("@@@ MessageReciever::buyItKnow()");
		Debug.Log("buyItKnow Btn CLicked");
	}
	
	/// <summary>
	/// Expects "marker,viewId", for example "abc,1", which stores selectedMarker = "abc" and
	/// history_or_favorite = "1". Fields after the second are ignored; with fewer than two fields,
	/// indexing throws before anything is stored.
	/// </summary>
	private void LoadHistory(string str)
	{
		string[] valueTypes;
		valueTypes     = str.Split(new char[]{','});

		string historyVal = valueTypes[0];
		string viewId     = valueTypes[1];
		
		PlayerPrefs.SetString("selectedMarker",historyVal);
		PlayerPrefs.SetString("history_or_favorite",viewId);

		Debug.Log("@@@ MessageReciever::LoadHistory()");
		Debug.Log("@@@ MessageReciever::LoadHistory()" + " history_or_favorite: " + viewId);
		
		buttonTitles = null;
		buttonUrls = null;
		
		// The dynamic button data is cleared and the buttons removed before scene 1 is loaded.
		UIBinding.RemoveDynamicButtons();
		
		Application.LoadLevel(1);
		// Raised for whichever code polls it after the scene change; this class never clears it.
		isDeactivateScanning = true;
		Debug.Log("@@ History Btn CLiked");
		
	}
	
	public void LoadFavourites()
	{
		
		Debug.Log("@@@ MessageReciever::LoadFavourites()");
		Application.LoadLevel(1);
		isDeactivateScanning = true;
		Debug.Log("Favourites Btn CLiked");
	}

	public void LoadTabBar()
	{
		Debug.Log("@@@ MessageReciever::LoadTabBar()");
		Application.LoadLevel(0);
		isActivateScanning = true;
		Debug.Log("TabBar Btn CLiked");
	}
	
	public void LoadSettings()
	{
		Debug.Log("@@@ MessageReciever::LoadSettings()");
		// Settings does not load a scene; it goes through Pause, which marks the app paused and
		// activates the settings UI.
		Pause("settings");
		Debug.Log("Settings Btn CLiked");
	}
	
	public void LoadAbout()
	{
		Debug.Log("@@@ MessageReciever::LoadAbout()");
		Application.LoadLevel(3);
		Debug.Log("About Btn CLiked");
	}
	
	/// <summary>
	/// Always marks the app paused through OnApplicationPause(true) first, then picks one UI by
	/// exact, case-sensitive match. "Favourites" is capitalised while the others are lower case.
	/// Any other message only pauses.
	/// </summary>
	public void Pause(string msg) 
	{
		
		Debug.Log("@@@ MessageReciever::Pause():msg = " + msg);
		Debug.Log("Hi Unity......from IOS:" + msg);
		OnApplicationPause(true);
		
		if(String.Compare(msg,"tabview") == 0)
		{
			UIBinding.ActivateUIForTabBar();
		}
		else if(String.Compare(msg,"history") == 0)
		{
			Debug.Log("ACTIVATE UI FOR HISTORY FORM UNITY");
			UIBinding.ActivateUIForHistory();
		}
		else if(String.Compare(msg,"Favourites") == 0)
		{
			Debug.Log("ACTIVATE UI FOR Favourites FORM UNITY");
			UIBinding.ActivateUIForFavourites();
		}
		else if(String.Compare(msg,"settings") == 0)
		{
			Debug.Log("ACTIVATE UI FOR Settings FORM UNITY");
			
			UIBinding.ActivateUIForSettings();
			
		}
		else if(String.Compare(msg,"about") == 0)
		{
			
			Debug.Log("ACTIVATE UI FOR About FORM UNITY");
			UIBinding.ActivateUIForAbout();
			
		}
	}
	
	void RenderVideoSplash()
	{
		playSplashVideo = true;
	}
	
	/// <summary>
	/// Unity calls this on pause and resume, and Pause calls it directly, so
	/// applicationPausedOnVideo holds whichever status arrived last.
	/// </summary>
	public void OnApplicationPause(bool pauseStatus) 
	{
		
		Debug.Log("@@@ MessageReciever::OnApplicationPause():pauseStatus = " + pauseStatus);
		
		applicationPausedOnVideo = pauseStatus;
		if (pauseStatus) 
		{ 
			Debug.Log("Game Paused");
		}
		else
		{ 
			Debug.Log("Game UnPaused");
		}
	}
	
	/// <summary>
	/// Only restores Time.timeScale to 1; applicationPausedOnVideo stays as OnApplicationPause last
	/// set it.
	/// </summary>
	public void UnPause(string msg) 
	{
		Debug.Log("@@@ MessageReciever::UnPause():msg = " + msg);	
		
		Time.timeScale = 1;
		
		Debug.Log("Bye Unity......from IOS");
	
	}
	
	/* Method to capture screen shot */
	public void ScreenShot(string socialMedia,string screenName)
	{
		Debug.Log("@@@ MessageReciever::ScreenShot():socialMedia = "+ socialMedia + " screenName = " + screenName);
		
		/* capure screen */
		
		Debug.Log("@@ About to take Screen shot");
		// A fixed file name, so each capture replaces the previous one.
		string tmpSnapShotName = "screenshot.png";
		
		Application.CaptureScreenshot(tmpSnapShotName,1);

		String trackedNodeMetaInfo = null;
		
		// For "History", the marker saved by LoadHistory is stored and no snapshot is reported
		// here. ResponseForGetTheTrackedNode makes the SnapShotReady call for a node passed to it.
		if(String.Compare(screenName,"History") == 0)
		{
			String historyVal = PlayerPrefs.GetString("selectedMarker");
			
			getTrackedNodeForMarkerNameString = historyVal;

		}
		else
		{
			// When currentScannedNode is null, isObjectType returns null, so the metadata passed
			// on is null.
			trackedNodeMetaInfo = getMetaInfoAboutCurrentSelectedNode(currentScannedNode);
			UIBinding.SnapShotReady("twitter",currentTranslationValues,trackedNodeMetaInfo);
		}

	}
	
	
	
	public static void ResponseForGetTheTrackedNode(XmlNode node)
	{
		Debug.Log("@@@ MessageReciever::ResponseForGetTheTrackedNode():node = "+ node);
		
		String trackedNodeMetaInfo = getMetaInfoAboutCurrentSelectedNode(node);
		UIBinding.SnapShotReady("twitter",currentTranslationValues,trackedNodeMetaInfo);
	}
	
	
	/// <summary>
	/// Expects "total,done", for example "12,5", which gives totalNUmOfChunks = 12 and
	/// numOfDownloads = 5. A non-numeric field throws. If only the second field fails, the total
	/// has already been updated.
	/// </summary>
	public void updateCounters(string parseSTr)
	{
		Debug.Log("@@@ MessageReciever::updateCounters():parseSTr = "+ parseSTr);
		Debug.Log("Update Counters recieved: "+parseSTr);

		string[] valueTypes;
		valueTypes     = parseSTr.Split(new char[]{','});

		totalNUmOfChunks     = Convert.ToInt32(valueTypes[0]);
		numOfDownloads    = Convert.ToInt32(valueTypes[1]);

		Debug.Log("totalNumOfchunks: " + totalNUmOfChunks + "numOfDownloads :" + numOfDownloads);
	}
 
 	void StopPlayBack()
	{
		Debug.Log("@@@ MessageReciever::StopPlayBack()");
	}
	/*---------*/
	// Use this for initialization
	void Start () {
		// Calls UIBinding's Android setup once, when this component first starts.
		UIBinding.AndroidInitializations();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Only raises the flag; whichever code reads shouldAddToFavourite acts on it.
	/// </summary>
	void AddToFavouritesCliked()
	{
		Debug.Log("@@@ MessageReciever::AddToFavouritesCliked()");
		shouldAddToFavourite = true;
	}
	void DatasetDownloadingCompleted(string status)
	{
		Debug.Log("@@@ MessageReciever::DatasetDownloadingCompleted():status = " + status);
		currentDatasetDownloadStatus = status;
	}
	
	void AssetBundleDownloadingCompleted(string status)
	{
		Debug.Log("@@@ MessageReciever::AssetBundleDownloadingCompleted():status = " + status);
		currentAssetbundleDownloadStatus = status;
	}
	
	
	/* vuforia camera methods -start */
	public void setNeedsArCameraFrameImage()
	{
		shouldSendNextCamFrame = true;
	}
	
	void setInternalMarkerName(string markerName)
	{
		internalMarkerName = markerName;
	}
	/* vuforia camera methods -end */
	
	/* Video play-back realted methods - Start */
	
	//FSV
	public static void setIsVideoInFullScreen(string videoStatus)
	{
		
		if(String.Compare(videoStatus,"True") == 0)
		{
			shouldSendNextCamFrame = false;
			isVideoInFullScreen = true;	
		}
		else
		{
			shouldSendNextCamFrame = true;
			isVideoInFullScreen = false;
		}
	
	}
	
	/// <summary>
	/// Reads child 10 (Unity3D) and child 11 (Video) of the node, so the node needs at least 12
	/// children; a missing index gives a null item and its ChildNodes access throws. If both
	/// children have content, "3DObject" wins. A null node returns null.
	/// </summary>
	public static string isObjectType(XmlNode node)
	{
		Debug.Log("@@@ MessageReciever::updateCounters():node = "+ node);
		
		if(node != null)
		{
			XmlNodeList childNodes 		= node.ChildNodes;
			XmlNodeList unity3DChilds 	= childNodes.Item(10).ChildNodes; 	// Unity3D
			XmlNodeList videoChilds 	= childNodes.Item(11).ChildNodes;		//Video
			
			if(unity3DChilds.Count > 0)
			{
				return "3DObject";
			}
			else if(videoChilds.Count > 0)
			{
				return "Video";	
			}
			else
			{
				return "empty";	
			}

		}
		return null;
	}
	
	/// <summary>
	/// Appends "||"-separated inner texts from the first child of the matched element. Video uses
	/// its children 0, 1, 2 and 6, for example "Video||x||y||z||w". 3DObject uses children 0 and 1.
	/// A non-empty Video list therefore needs at least seven children. "empty" and null come back
	/// unchanged.
	/// </summary>
	public static string getMetaInfoAboutCurrentSelectedNode(XmlNode node)
	{
		
		Debug.Log("@@@ MessageReciever::getMetaInfoAboutCurrentSelectedNode():node = "+ node);
		
		string metaInfo = isObjectType(node);
		
		
		if(String.Compare(metaInfo,"Video") == 0)
		{
			
			XmlNodeList childNodes 		= node.ChildNodes;
			XmlNodeList videoChilds 	= childNodes.Item(11).ChildNodes;
			
			XmlNodeList markerPropPosChilds = videoChilds.Item(0).ChildNodes;
			
			if(markerPropPosChilds.Count > 0)
			{
				metaInfo = metaInfo + "||" + markerPropPosChilds.Item(0).InnerText;
				metaInfo = metaInfo + "||" + markerPropPosChilds.Item(1).InnerText;
				metaInfo = metaInfo + "||" + markerPropPosChilds.Item(2).InnerText;
				
				metaInfo = metaInfo + "||" + markerPropPosChilds.Item(6).InnerText;
			}
		
		}
		else if(String.Compare(metaInfo,"3DObject") == 0)
		{
			XmlNodeList childNodes 		= node.ChildNodes;
			XmlNodeList unity3DChilds 	= childNodes.Item(10).ChildNodes; 	// Unity3D
			
			
			XmlNodeList markerPropPosChilds = unity3DChilds.Item(0).ChildNodes;
			
			if(markerPropPosChilds.Count > 0)
			{
				metaInfo = metaInfo + "||" + markerPropPosChilds.Item(0).InnerText;
				metaInfo = metaInfo + "||" + markerPropPosChilds.Item(1).InnerText;
			}
		}
		return metaInfo;
	}
	
	void set3DObjectInPullAwayMode()
	{
		is3DObjectInPullAwayMode = true;
		Debug.Log("@@@ MessageReciever::set3DObjectInPullAwayMode(): " + is3DObjectInPullAwayMode);	
	}
	
	void FSVPlayButtonPressed()
	{
		// Each call flips the flag, so two presses return it to its earlier value.
		isFSVPlayButtonPressed = !isFSVPlayButtonPressed;
	}
	
	void FSVDoneButtonPressed()
	{
		// Only ever set to true here; this class never clears it.
		isFSVDoneButtonPressed = true;
		Debug.Log("@@@ MessageReciever :: FSVDoneButtonPressed : " + isFSVDoneButtonPressed);	
	}
	
	/* Call from native code:Seek position tracking methods - Start */
	void VolumeCntrlSeekPositon(string seekPosition)
	{
		// Native code sends the value with a dot, whatever the device's culture. A value that
		// fails to parse throws and leaves the old position.
		volumeCntrlSeekPositon = float.Parse(seekPosition, CultureInfo.InvariantCulture);
	}
	
	void PlayCntrlSeekPositon(string seekPosition)
	{
		// Parsed with the invariant culture, like VolumeCntrlSeekPositon, so a parse failure
		// throws and keeps the old value.
		playCntrlSeekPositon = float.Parse(seekPosition, CultureInfo.InvariantCulture);
	}
	
	void RemoveCurrentVideoObj()
	{
		Debug.Log("@@@ removing MessageReciever::RemoveCurrentVideoObj()");
		// Raised for whichever code polls it; this class never clears it.
		isRemoveCurrentVideoObj = true;
	}
	
	/* Call from native code:Callbacks - Start */
	void OnResumeCalledFromNative()
	{
		Debug.Log("@@@ removing MessageReciever::OnResumeCalledFromNative()");
		// Raised for whichever code polls it; this class never clears it.
		isOnResumeCalledFromNative = true;
	}
	
	
	/* Video play-back realted methods - End */
	
}
