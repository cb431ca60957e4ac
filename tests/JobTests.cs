using System;
using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;

// The scripts keep their state in statics, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test for each thing the scripts do, then the error paths they rest on. Messages reach the scene's
/// "MessageReciever" object by name through SendMessage, as the example delivers them; what reaches the
/// native side is read from the lines the engine stand-in prints.
/// </summary>
public class JobTests
{
	/// <summary>
	/// The AndroidJavaClass constructor throws ClassNotFoundException for any name missing from
	/// providedClasses, so this name must be registered before any bridge call.
	/// </summary>
	const string Plugin = "com.jalvatec.xr.java.UIBinding";

	GameObject receiver;
	/// <summary>
	/// Takes Debug.Log and every "native:", "scene:" and "renderer:" line, while errors takes
	/// Debug.LogError, which also carries SendMessage's "has no receiver" and the exceptions it
	/// catches.
	/// </summary>
	StringWriter output = new StringWriter();
	StringWriter errors = new StringWriter();

	public JobTests(){
		// providedClasses is a HashSet, so adding the name again is harmless; it is needed after
		// the failure test clears the set.
		AndroidJavaClass.providedClasses.Add(Plugin);
		// Cleared so that a class or object left by an earlier test plays no part in this test's
		// Start.
		UIBinding._pluginBindingClass = null;
		UIBinding._pluginBindingObj = null;
		receiver = new GameObject("MessageReciever");
		receiver.AddComponent<MessageReciever>();
		receiver.SendMessage("Awake");
		receiver.SendMessage("Start");
		// The redirect comes after startup, so the startup lines go to the old writer and each
		// test's asserts see only its own lines.
		Console.SetOut(output);
		Console.SetError(errors);
	}

	// Marker content as the scene reads it: child 10 holds the Unity3D content, child 11 the Video content.
	static XmlNode Marker(string unity3D, string video){
		XmlDocument doc = new XmlDocument();
		doc.LoadXml("<marker>" + string.Concat(System.Linq.Enumerable.Repeat("<f/>", 10)) + "<Unity3D>" + unity3D + "</Unity3D><Video>" + video + "</Video></marker>");
		return doc.DocumentElement;
	}

	static string Props(params string[] values){
		return "<props>" + string.Concat(Array.ConvertAll(values, v => "<p>" + v + "</p>")) + "</props>";
	}

	string NativeCalls(){
		// Keeps only the "native:" lines, in order, so a whole call sequence can be compared with
		// one Assert.Equal.
		return string.Join(Environment.NewLine, Array.FindAll(output.ToString().Split(Environment.NewLine), l => l.StartsWith("native:")));
	}

	[Fact]
	public void StartUpMakesTheSharedReceiverAndJoinsTheNativeUI(){
		GameObject other = new GameObject("MessageReciever");
		MessageReciever component = other.AddComponent<MessageReciever>();
		// Cleared again so this object's Start runs the native start-up anew and prints into
		// output.
		UIBinding._pluginBindingClass = null;
		other.SendMessage("Awake");
		other.SendMessage("Start");

		// The last receiver to start is the one getMessageReceiverObj hands out.
		Assert.Same(component, MessageReciever.getMessageReceiverObj());
		string log = output.ToString();
		int instance = log.IndexOf("native: " + Plugin + ".instance()");
		Assert.True(instance >= 0);
		// The start-up must fetch the plugin's instance before calling _AndroidInitializations.
		Assert.True(log.IndexOf("native: " + Plugin + "._AndroidInitializations()") > instance);
	}

	[Fact]
	public void StartUpFailureIsOnlyLoggedAndLaterCallsThrow(){
		AndroidJavaClass.providedClasses.Clear();
		UIBinding._pluginBindingClass = null;
		receiver.SendMessage("Start");

		// The failed lookup is only written through Debug.Log with an "@@@ ERROR" prefix, so
		// errors stays empty and Start does not throw.
		Assert.Contains("@@@ ERROR:UIBinding::AndroidInitializations(): java.lang.ClassNotFoundException: " + Plugin, output.ToString());
		Assert.Equal("", errors.ToString());
		Assert.Null(UIBinding._pluginBindingClass);
		// With no class stored, SendSMS throws, while the two ActivateUI calls below log their
		// error and return.
		Assert.Throws<NullReferenceException>(() => UIBinding.SendSMS("5551234"));
		UIBinding.ActivateUI();
		UIBinding.ActivateUIOnFullScreenVideo();
		Assert.Contains("@@@ ERROR:UIBinding::ActivateUI(): ", output.ToString());
		Assert.Contains("@@@ ERROR:UIBinding::ActivateUIOnFullScreenVideo(): ", output.ToString());
	}

	[Fact]
	public void TorchIsOnOnlyForTheExactWordON(){
		receiver.SendMessage("SetTourch", "ON");
		Assert.True(MessageReciever.isTourchOn);
		// The match is case-sensitive, so "on" turns the torch off.
		receiver.SendMessage("SetTourch", "on");
		Assert.False(MessageReciever.isTourchOn);
	}

	/// <summary>
	/// LoadSettings takes no argument, so its row passes null; SendMessage hands the value on only
	/// to a method with one parameter.
	/// </summary>
	[Theory]
	[InlineData("Pause", "tabview", "_ActivateUIForTabBar")]
	[InlineData("Pause", "history", "_ActivateUIForHistory")]
	[InlineData("Pause", "Favourites", "_ActivateUIForFavourites")]
	[InlineData("Pause", "settings", "_ActivateUIForSettings")]
	[InlineData("Pause", "about", "_ActivateUIForAbout")]
	[InlineData("LoadSettings", null, "_ActivateUIForSettings")]
	public void NativeScreenPausesTheSceneAndActivatesItsUI(string message, string screen, string nativeCall){
		// Reset because the pause flag is static and an earlier row or test may have set it.
		MessageReciever.applicationPausedOnVideo = false;
		receiver.SendMessage(message, screen);

		Assert.True(MessageReciever.applicationPausedOnVideo);
		Assert.Contains("native: " + Plugin + "." + nativeCall + "()", output.ToString());
	}

	[Fact]
	public void UnknownScreenOnlyPausesAndUnPauseStartsTheClock(){
		receiver.SendMessage("OnApplicationPause", false);
		Assert.False(MessageReciever.applicationPausedOnVideo);
		// "favourites" in lower case differs from the "Favourites" row, so the scene pauses but no
		// native UI is activated.
		receiver.SendMessage("Pause", "favourites");
		Assert.True(MessageReciever.applicationPausedOnVideo);
		Assert.DoesNotContain("native:", output.ToString());

		// Set to 0 first so the assert shows UnPause restoring 1 rather than an untouched default.
		Time.timeScale = 0;
		receiver.SendMessage("UnPause", "resume");
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void LoadHistoryStoresTheSelectionAndLoadsScene1(){
		// Seeded with values so the asserts show LoadHistory clearing the buttons and setting the
		// scanning flag.
		MessageReciever.buttonTitles = new string[]{"Buy"};
		MessageReciever.buttonUrls = new string[]{"http://shop"};
		MessageReciever.isDeactivateScanning = false;
		// The argument splits at the comma: "marker7" is stored as selectedMarker and "2" as
		// history_or_favorite.
		receiver.SendMessage("LoadHistory", "marker7,2");

		Assert.Equal("marker7", PlayerPrefs.GetString("selectedMarker"));
		Assert.Equal("2", PlayerPrefs.GetString("history_or_favorite"));
		Assert.Null(MessageReciever.buttonTitles);
		Assert.Null(MessageReciever.buttonUrls);
		string log = output.ToString();
		// The dynamic buttons must be removed before scene 1 loads.
		Assert.True(log.IndexOf("native: " + Plugin + "._RemoveDynamicButtons()") < log.IndexOf("scene: LoadLevel(1)"));
		Assert.True(MessageReciever.isDeactivateScanning);
	}

	[Fact]
	public void FavouritesTabBarAndAboutLoadTheirScenes(){
		MessageReciever.isDeactivateScanning = false;
		receiver.SendMessage("LoadFavourites");
		Assert.Contains("scene: LoadLevel(1)", output.ToString());
		Assert.True(MessageReciever.isDeactivateScanning);

		MessageReciever.isActivateScanning = false;
		receiver.SendMessage("LoadTabBar");
		Assert.Contains("scene: LoadLevel(0)", output.ToString());
		Assert.True(MessageReciever.isActivateScanning);

		receiver.SendMessage("LoadAbout");
		Assert.Contains("scene: LoadLevel(3)", output.ToString());
	}

	[Fact]
	public void CameraShareSendsTheScannedNodesMetaInfo(){
		// Marker(Props("x", "y"), "") gives child 10 two props and an empty child 11, so the
		// expected meta info is "3DObject||x||y".
		MessageReciever.currentScannedNode = Marker(Props("x", "y"), "");
		// The message name is the share target, "twitter", and the argument names the source of
		// the shared node.
		receiver.SendMessage("twitter", "Camera");

		Assert.Contains("renderer: CaptureScreenshot(screenshot.png, 1)", output.ToString());
		Assert.Contains("native: " + Plugin + "._SnapShotReady(\"twitter\", \"0,0,0\", \"3DObject||x||y\")", output.ToString());
	}

	[Fact]
	public void HistoryShareWaitsForTheResolvedNode(){
		receiver.SendMessage("LoadHistory", "marker7,2");
		// Shared from History, the node is not known yet: the screenshot is taken and "marker7" is
		// queued for lookup, but nothing is sent.
		receiver.SendMessage("twitter", "History");

		Assert.Contains("renderer: CaptureScreenshot(screenshot.png, 1)", output.ToString());
		Assert.Equal("marker7", MessageReciever.getTrackedNodeForMarkerNameString);
		Assert.DoesNotContain("_SnapShotReady", output.ToString());

		// Delivering the looked-up node completes the pending share with its meta info.
		MessageReciever.ResponseForGetTheTrackedNode(Marker("", Props("a", "b", "c", "d", "e", "f", "g")));
		Assert.Contains("native: " + Plugin + "._SnapShotReady(\"twitter\", \"0,0,0\", \"Video||a||b||c||g\")", output.ToString());
	}

	[Fact]
	public void ObjectTypeAndMetaInfoOfMarkerContent(){
		// 3DObject is chosen when both children have content, Video when only child 11 has,
		// "empty" when neither does, and null for a null node.
		Assert.Equal("3DObject", MessageReciever.isObjectType(Marker(Props("a"), Props("v"))));
		Assert.Equal("Video", MessageReciever.isObjectType(Marker("", Props("v"))));
		Assert.Equal("empty", MessageReciever.isObjectType(Marker("", "")));
		Assert.Null(MessageReciever.isObjectType(null));

		// From seven Video props a to g, the expected meta info keeps a, b, c and g.
		Assert.Equal("Video||a||b||c||g", MessageReciever.getMetaInfoAboutCurrentSelectedNode(Marker("", Props("a", "b", "c", "d", "e", "f", "g"))));
		Assert.Equal("3DObject||a||b", MessageReciever.getMetaInfoAboutCurrentSelectedNode(Marker(Props("a", "b"), "")));
		// Video content with no props gives the bare type with no separators.
		Assert.Equal("Video", MessageReciever.getMetaInfoAboutCurrentSelectedNode(Marker("", "<props/>")));
		Assert.Equal("empty", MessageReciever.getMetaInfoAboutCurrentSelectedNode(Marker("", "")));
		Assert.Null(MessageReciever.getMetaInfoAboutCurrentSelectedNode(null));
	}

	[Fact]
	public void DownloadCountersAndStatuses(){
		receiver.SendMessage("updateCounters", "12,3");
		Assert.Equal(12, MessageReciever.totalNUmOfChunks);
		Assert.Equal(3, MessageReciever.numOfDownloads);

		// The two counts are parsed on their own: "20" updates the chunk total, while "x" leaves
		// the download count at 3.
		receiver.SendMessage("updateCounters", "20,x");
		Assert.Equal(20, MessageReciever.totalNUmOfChunks);
		Assert.Equal(3, MessageReciever.numOfDownloads);

		receiver.SendMessage("DatasetDownloadingCompleted", "ok");
		receiver.SendMessage("AssetBundleDownloadingCompleted", "failed");
		MessageReciever.shouldAddToFavourite = false;
		receiver.SendMessage("AddToFavouritesCliked");
		Assert.Equal("ok", MessageReciever.currentDatasetDownloadStatus);
		Assert.Equal("failed", MessageReciever.currentAssetbundleDownloadStatus);
		Assert.True(MessageReciever.shouldAddToFavourite);
	}

	[Fact]
	public void CameraRequestsAreTakenAndFullScreenVideoStopsFrames(){
		MessageReciever.m_LogInfo = false;
		MessageReciever.shouldSendNextCamFrame = false;
		receiver.SendMessage("setNeedsArCameraFrameImage");
		receiver.SendMessage("setInternalMarkerName", "m1");
		Assert.True(MessageReciever.shouldSendNextCamFrame);
		Assert.Equal("m1", MessageReciever.internalMarkerName);

		// The argument is the text "True" or "False"; full-screen video stops frame sending and
		// leaving it starts frames again.
		receiver.SendMessage("setIsVideoInFullScreen", "True");
		Assert.False(MessageReciever.shouldSendNextCamFrame);
		Assert.True(MessageReciever.isVideoInFullScreen);
		receiver.SendMessage("setIsVideoInFullScreen", "False");
		Assert.True(MessageReciever.shouldSendNextCamFrame);
		Assert.False(MessageReciever.isVideoInFullScreen);
	}

	[Fact]
	public void FullScreenVideoControls(){
		MessageReciever.isFSVPlayButtonPressed = false;
		// Each press flips the flag, so two presses bring it back to false.
		receiver.SendMessage("FSVPlayButtonPressed");
		Assert.True(MessageReciever.isFSVPlayButtonPressed);
		receiver.SendMessage("FSVPlayButtonPressed");
		Assert.False(MessageReciever.isFSVPlayButtonPressed);

		receiver.SendMessage("FSVDoneButtonPressed");
		receiver.SendMessage("VolumeCntrlSeekPositon", "0.5");
		receiver.SendMessage("PlayCntrlSeekPositon", "12.25");
		receiver.SendMessage("RemoveCurrentVideoObj");
		receiver.SendMessage("OnResumeCalledFromNative");
		receiver.SendMessage("set3DObjectInPullAwayMode");
		receiver.SendMessage("RenderVideoSplash");
		Assert.True(MessageReciever.isFSVDoneButtonPressed);
		Assert.Equal(0.5f, MessageReciever.volumeCntrlSeekPositon);
		Assert.Equal(12.25f, MessageReciever.playCntrlSeekPositon);
		Assert.True(MessageReciever.isRemoveCurrentVideoObj);
		Assert.True(MessageReciever.isOnResumeCalledFromNative);
		Assert.True(MessageReciever.is3DObjectInPullAwayMode);
		Assert.True(MessageReciever.playSplashVideo);
	}

	[Fact]
	public void NativeButtonNoticesAreLogged(){
		receiver.SendMessage("markerSelected", "m1");
		foreach(string notice in new string[]{"cameraBtn", "favourites", "history", "settings", "More", "facebook", "buyItKnow", "StopPlayBack"})
			receiver.SendMessage(notice);

		string log = output.ToString();
		Assert.Contains("@@@ MessageReciever::markerSelected():markerName = m1", log);
		foreach(string notice in new string[]{"cameraBtn", "favourites", "history", "settings", "More", "facebook", "buyItKnow", "StopPlayBack"})
			Assert.Contains("@@@ MessageReciever::" + notice + "()", log);
		// An empty error log shows that every notice found a receiver method, since SendMessage
		// logs to errors when none does.
		Assert.Equal("", errors.ToString());
	}

	[Fact]
	public void BridgeCallsReachTheNativeUIWithTheirArguments(){
		UIBinding.SendSMS("5551234");
		UIBinding.OpenCoupon("c.pdf");
		UIBinding.OpenBrochure("b.pdf");
		UIBinding.OpenRebate("r");
		UIBinding.OpenWin("w");
		UIBinding.Open360("p");
		UIBinding.DeActivateHistoryUI(2.5f);
		UIBinding.ShowDynamicButtons("Buy|Info", "u1|u2", "shop");

		// Coupon and Brochure share one native method and differ in the second argument; Rebate,
		// Win and 360 all go to _OpenWebsite; 2.5 prints in invariant culture.
		Assert.Equal(string.Join(Environment.NewLine,
			"native: " + Plugin + "._SendSMS(\"5551234\")",
			"native: " + Plugin + "._OpenWebsiteFromDocumentByUnity(\"c.pdf\", \"UnityCoupon\")",
			"native: " + Plugin + "._OpenWebsiteFromDocumentByUnity(\"b.pdf\", \"UnityBrochure\")",
			"native: " + Plugin + "._OpenWebsite(\"r\")",
			"native: " + Plugin + "._OpenWebsite(\"w\")",
			"native: " + Plugin + "._OpenWebsite(\"p\")",
			"native: " + Plugin + "._DeActivateHistoryUI(2.5)",
			"native: " + Plugin + "._ShowDynamicButtons(\"Buy|Info\", \"u1|u2\", \"shop\")"),
			NativeCalls());

		// The main-screen calls only flip EnableVideoDoneBtn and reach nothing native.
		UIBinding.DeActivateMainScreenUI();
		Assert.True(MessageReciever.EnableVideoDoneBtn);
		UIBinding.ActivateMainScreenUI();
		Assert.False(MessageReciever.EnableVideoDoneBtn);
		Assert.DoesNotContain("MainScreenUI", NativeCalls());
	}

	[Fact]
	public void PhotoIsHandedToThePluginInstance(){
		// Taken before the calls so the final assert shows that every local reference they made
		// was deleted.
		int localReferences = AndroidJNI.localReferences;
		UIBinding.SendPhoto(3, new byte[]{1, 2, 3});
		UIBinding.SendPhoto2(7);

		// SendPhoto goes through the plugin's instance over JNI, so the line names "#instance" and
		// prints the array as Byte[3]; SendPhoto2 calls the class.
		Assert.Contains("native: " + Plugin + "#instance._SendPhoto(3, Byte[3])", output.ToString());
		Assert.Contains("native: " + Plugin + "._SendPhoto2(7)", output.ToString());
		Assert.Equal(localReferences, AndroidJNI.localReferences);
		Assert.Equal("", errors.ToString());
	}
}
