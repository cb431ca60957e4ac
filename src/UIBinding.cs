/*
 * Forwards game-side UI, sharing, download and history requests to a Java plugin class through
 * Unity's Android bridge. AndroidInitializations must run first: it caches the Java class and
 * instance in the two static fields, and nearly every other method calls a static Java method of
 * the same name with a leading underscore. Most wrappers have no try/catch, so if they are called
 * before initialization, a NullReferenceException reaches the caller. A few methods only toggle
 * MessageReciever.EnableVideoDoneBtn or do nothing, and SendPhoto alone uses raw JNI on the cached
 * instance.
 */
using System;
using UnityEngine;

/// <summary>
/// All members are static, so the cached Java handles are shared by every caller and outlive any
/// one component instance.
/// </summary>
public class UIBinding : MonoBehaviour
{
	/// <summary>
	/// Set once by AndroidInitializations and reused on later calls; used as the target of nearly
	/// every static forward below.
	/// </summary>
	public static AndroidJavaClass _pluginBindingClass = null;
	/// <summary>
	/// Fetched anew on each AndroidInitializations call; only SendPhoto uses it.
	/// </summary>
	public static AndroidJavaObject _pluginBindingObj = null;
	
	/*Android Implementations*/

	public static void AndroidInitializations(){
		Debug.Log("@@@ UIBinding::AndroidInitializations");
		try{
			// Turns off Unity's extra JNI helper logging before any Java lookups run.
			AndroidJNIHelper.debug = false;
			// Attaches the calling thread to the Java VM, so JNI lookups and calls made from it
			// are valid.
			AndroidJNI.AttachCurrentThread();
			// The class handle is built only once, so repeated initialization keeps the first
			// handle but still re-fetches the instance and re-runs the Java setup.
			if(_pluginBindingClass == null){
				_pluginBindingClass = new AndroidJavaClass("com.jalvatec.xr.java.UIBinding");
			}
			Debug.Log("@@@ Calling UIBinding::_pluginBindingClass = "+_pluginBindingClass);
			_pluginBindingObj = _pluginBindingClass.CallStatic<AndroidJavaObject>("instance");
			
			Debug.Log("@@@ Calling UIBinding::_pluginBindingObj = "+_pluginBindingObj);
			_pluginBindingClass.CallStatic("_AndroidInitializations");	
		}catch(Exception e){
			Debug.Log("@@@ ERROR:UIBinding::AndroidInitializations(): "+e.Message);
		}
	}
	
	/// <summary>
	/// Unlike most wrappers, this one and the next catch failures and log them, so a missing plugin
	/// does not break the caller.
	/// </summary>
	public static void ActivateUI(){
		Debug.Log("@@@ UIBinding Android::ActivateUI");
		
		try{
			_pluginBindingClass.CallStatic ("_ActivateUI");
		}catch(Exception e){
			Debug.Log("@@@ ERROR:UIBinding::ActivateUI(): "+e.Message);
		}
	}

	
	
	public static void ActivateUIOnFullScreenVideo(){
		Debug.Log("@@@ UIBinding Android::ActivateUIOnFullScreenVideo");
		try{
			_pluginBindingClass.CallStatic ("_ActivateUIOnFullScreenVideo");
		}catch(Exception e){
			Debug.Log("@@@ ERROR:UIBinding::ActivateUIOnFullScreenVideo(): "+e.Message);
		}
	}
	
	/// <summary>
	/// Like the wrappers that follow, this passes its string unchanged as the single Java argument.
	/// </summary>
	public static void SendSMS(String str){
			Debug.Log("@@@ UIBinding::SendSMS");
		_pluginBindingClass.CallStatic ("_SendSMS",str);	
	}

	public static void SendEmail(String str){
		Debug.Log("@@@ UIBinding::SendEmail:str= "+str);
		_pluginBindingClass.CallStatic ("_SendEmail",str);
	}
	public static void PhoneCall(String str){
			Debug.Log("@@@ UIBinding::PhoneCall");
		
		
		_pluginBindingClass.CallStatic ("_PhoneCall",str);	
	}
	public static void ShowInformation(String str){
			Debug.Log("@@@ UIBinding::ShowInformation");
		_pluginBindingClass.CallStatic ("_ShowInformation",str);	
	}
	
	public static void OpenURL(String str){
			Debug.Log("@@@ UIBinding::OpenURL");
		_pluginBindingClass.CallStatic ("_OpenURL",str);	
	}
	
	public static void OpenWebsite(String str){
			Debug.Log("@@@ UIBinding::OpenWebsite");
		
		
		_pluginBindingClass.CallStatic ("_OpenWebsite",str);	
	}
	
	public static void DonateNow(String str){
			Debug.Log("@@@ UIBinding::DonateNow");
		_pluginBindingClass.CallStatic ("_DonateNow",str);	
	}
	
	/// <summary>
	/// Shares a Java entry point with OpenBrochure; the second argument tells the two apart,
	/// "UnityCoupon" here and "UnityBrochure" there.
	/// </summary>
	public static void OpenCoupon(String str){
		Debug.Log("@@@ UIBinding::OpenCoupon");
		_pluginBindingClass.CallStatic ("_OpenWebsiteFromDocumentByUnity",str,"UnityCoupon");	
	}
	
	
	
	public static void OpenBrochure(String str){
			Debug.Log("@@@ UIBinding::OpenBrochure");
		_pluginBindingClass.CallStatic ("_OpenWebsiteFromDocumentByUnity",str,"UnityBrochure");
	}
	

	
	/// <summary>
	/// OpenRebate, OpenWin and Open360 all reach the same Java method as OpenWebsite, so they
	/// differ on the Java side only in the log line.
	/// </summary>
	public static void OpenRebate(String str){
			Debug.Log("@@@ UIBinding::OpenRebate");
		_pluginBindingClass.CallStatic ("_OpenWebsite",str);
	}
	
	public static void OpenWin(String str){
		Debug.Log("@@@ UIBinding::OpenWin");
		_pluginBindingClass.CallStatic ("_OpenWebsite",str);
	}

	
	public static void Open360(String str){
			Debug.Log("@@@ UIBinding::Open360");
		_pluginBindingClass.CallStatic ("_OpenWebsite",str);
	}
	
	
	public static void ShopBuyNow(String str){
		Debug.Log("@@@ UIBinding::ShopBuyNow");
		
		
		_pluginBindingClass.CallStatic ("_ShopBuyNow",str);
	}
	
	public static void ShowLocation(String str){
			Debug.Log("@@@ UIBinding::ShowLocation");
		_pluginBindingClass.CallStatic ("_ShowLocation",str);
	}
	
	public static void SaveVcard(String str){
		Debug.Log("@@@ UIBinding::SaveVcard");
		
		_pluginBindingClass.CallStatic ("_SaveVcard",str);
	}
	
	public static void ShowFavoritesDailog(){
		Debug.Log("@@@ UIBinding::ShowFavoritesDailog");
		_pluginBindingClass.CallStatic ("_ShowFavoritesDailog");
	}
	
	public static void ShowShareDailog(){
		Debug.Log("@@@ UIBinding::ShowShareDailog");
		_pluginBindingClass.CallStatic ("_ShowShareDailog");
	}
	
	public static void StartDwellTime(){
		Debug.Log("@@@ UIBinding::StartDwellTime");
		_pluginBindingClass.CallStatic ("_StartDwellTime");
	}
	
	public static void StopDwellTime(){
		Debug.Log("@@@ UIBinding::StopDwellTime");
		_pluginBindingClass.CallStatic ("_StopDwellTime");
	}

	

	
	public static void DrawIntroScreens(){
		Debug.Log("@@@ UIBinding Android::DrawIntroScreens");
		_pluginBindingClass.CallStatic("_DrawIntroScreens");
	}
	
	/// <summary>
	/// Only flips the shared flag and logs, with no plugin call, so it works even before
	/// AndroidInitializations. It sets the flag to false, and DeActivateMainScreenUI sets it back
	/// to true.
	/// </summary>
	public static void ActivateMainScreenUI(){
		MessageReciever.EnableVideoDoneBtn = false;
		Debug.Log("@@@ UIBinding Android::ActivateMainScreenUI");
	}
	
	
	
	public static void DeActivateMainScreenUI(){
		MessageReciever.EnableVideoDoneBtn = true;
		Debug.Log("@@@ UIBinding Android::DeActivateMainScreenUI");
	}
	
	/// <summary>
	/// Clears the same flag as ActivateMainScreenUI before opening the history UI.
	/// DeActivateHistoryUI does not set it again.
	/// </summary>
	public static void ActivateHistoryUI(){
		MessageReciever.EnableVideoDoneBtn = false;
		Debug.Log("@@@ UIBinding Android::ActivateHistoryUI");
		_pluginBindingClass.CallStatic("_ActivateHistoryUI");
	}
	
	/// <summary>
	/// The float is boxed by CallStatic and passed as a Java float, so the Java method must take a
	/// float, not a double.
	/// </summary>
	public static void DeActivateHistoryUI(float videoLength){
		Debug.Log("@@@ UIBinding Android::DeActivateHistoryUI():videoLength="+videoLength);
		_pluginBindingClass.CallStatic("_DeActivateHistoryUI",videoLength);
	}
	
	public static void GetVideoUrl(string videoURL){
		Debug.Log("@@@ UIBinding::GetVideoUrl");
		_pluginBindingClass.CallStatic("_GetVideoUrl",videoURL);
	}
	
	public static void ShareScreenShot(){
			Debug.Log("@@@ UIBinding::ShareScreenShot");
		_pluginBindingClass.CallStatic("_ShareScreenShot");
	}
	
	public static void MarkerLostOnAnyObject(){
		Debug.Log("@@@ UIBinding::_MarkerLostOnAnyObject");
		_pluginBindingClass.CallStatic("_MarkerLostOnAnyObject");
	}
	
	
	/// <summary>
	/// This overload passes a string. The overload with no parameters further down calls the same
	/// Java name without arguments, so Java needs both signatures.
	/// </summary>
	public static void ActivateUIForHistory(string str){
			Debug.Log("@@@ UIBinding::ActivateUIForHistory");
		_pluginBindingClass.CallStatic("_ActivateUIForHistory",str);
	}
	
	public static void ActivateUIForTabBar(){
		Debug.Log("@@@ UIBinding::ActivateUIForTabBar");
		_pluginBindingClass.CallStatic("_ActivateUIForTabBar");
	}
	
	public static void ActivateUIForHistory(){
		Debug.Log("@@@ UIBinding::ActivateUIForHistory");
		_pluginBindingClass.CallStatic("_ActivateUIForHistory");
	}
	
	public static void ActivateUIForFavourites(){
		Debug.Log("@@@ UIBinding::ActivateUIForFavourites");
		_pluginBindingClass.CallStatic("_ActivateUIForFavourites");
	}

	
	
	public static void Translation(string posStr1,string rotStr1){
	}
	
	
	
	public static void DeActivateUI(float videoLength){
		Debug.Log("@@@ UIBinding::DeActivateUI():videoLength="+videoLength);
		_pluginBindingClass.CallStatic("_DeActivateUI",videoLength);
	}
	
	/// <summary>
	/// Sends the float as given with no logging and no range check on the seek value.
	/// </summary>
	public static void SetFSVNewSeekPosition(float newSeekPosition){
		_pluginBindingClass.CallStatic("_SetFSVNewSeekPosition",newSeekPosition);
	}

	public static void ShowBuyBtn(){
		Debug.Log("@@@ UIBinding::ShowBuyBtn");
		_pluginBindingClass.CallStatic("_ShowBuyBtn");
	
	}
	
	public static void HideBuyBtn(){
	
	}
	
	/// <summary>
	/// Both strings go through in this order as two Java string arguments; AddToFavourites below
	/// uses the same pattern.
	/// </summary>
	public static void AddToHistory(string markerName,string resourceType){
		Debug.Log("@@@ UIBinding::AddToHistory");
		_pluginBindingClass.CallStatic("_AddToHistory",markerName,resourceType);
	}
	
	
	public static void ActivateUIForSettings(){
		Debug.Log("@@@ UIBinding::ActivateUIForSettings");
		_pluginBindingClass.CallStatic("_ActivateUIForSettings");
	}
	
	public static void ActivateUIForAbout(){
		Debug.Log("@@@ UIBinding::ActivateUIForAbout");
		_pluginBindingClass.CallStatic("_ActivateUIForAbout");
	}
	
	/// <summary>
	/// Three strings are passed in a fixed order, which must match the parameter order of the Java
	/// method.
	/// </summary>
	public static void SnapShotReady(string socialMediaName, string positionValues, string metaInfo){
		Debug.Log("@@@ UIBinding::SnapShotReady");
		_pluginBindingClass.CallStatic("_SnapShotReady",socialMediaName,positionValues,metaInfo);
	}
	
	public static void StopSpinner(){
		Debug.Log("@@@ UIBinding::StopSpinner");
		_pluginBindingClass.CallStatic("_StopSpinner");
	}
	
	/// <summary>
	/// The message string is passed as is; StopSpinner takes no arguments.
	/// </summary>
	public static void StartSpinner(string msg){
		Debug.Log("@@@ UIBinding::StartSpinner");
		_pluginBindingClass.CallStatic("_StartSpinner", msg);
	}
	
	public static void AddToFavourites(string markerName,string resourceName){
		Debug.Log("@@@ UIBinding::AddToFavourites");
		_pluginBindingClass.CallStatic("_AddToFavourites",markerName,resourceName);
	}
	
	
	public static void ScanStop(){
		Debug.Log("@@@ UIBinding::ScanStop");
		_pluginBindingClass.CallStatic("_ScanStop");
	}
	
	public static void TutorialMarkerFound(){
		Debug.Log("@@@ UIBinding::TutorialMarkerFound");
		_pluginBindingClass.CallStatic("_TutorialMarkerFound");
	}
	
	
	/// <summary>
	/// The folder URL and dataset name are logged in full before the call and then passed in that
	/// order.
	/// </summary>
	public static void DownloadDatasetFiles(string datasetFolderUrl, string datasetName){
		Debug.Log("@@@ UIBinding::DownloadDatasetFiles():datasetFolderUrl="+datasetFolderUrl+"\n datasetName="+datasetName);
		_pluginBindingClass.CallStatic("_DownloadDatasetFiles", datasetFolderUrl, datasetName);
	}
	
	public static void CancelDatasetDownloading(){
		Debug.Log("@@@ UIBinding::CancelDatasetDownloading");
		_pluginBindingClass.CallStatic("_CancelDatasetDownloading");
	}

	public static void ResetTitleDescription(){
		Debug.Log("@@@ UIBinding::ResetTitleDescription");
		_pluginBindingClass.CallStatic("_ResetTitleDescription");
	}
	
	public static void ShowMessage(string message){
		Debug.Log("@@@ UIBinding::ShowMessage");
		_pluginBindingClass.CallStatic("_ShowMessage",message);
	}
	
	public static void ShowMarkerName(string markerName){
		Debug.Log("@@@ UIBinding::ShowMarkerName");
		_pluginBindingClass.CallStatic("_ShowMarkerName",markerName);
	}
	
	public static void ShowBundleName(string bundleName){
		Debug.Log("@@@ UIBinding::ShowBundleName() bundleName="+bundleName);
		_pluginBindingClass.CallStatic("_ShowBundleName",bundleName);
	}
	
	public static void ShowFavorites(){
		Debug.Log("@@@ UIBinding::ShowFavorites");
		_pluginBindingClass.CallStatic("_ShowFavorites");
	}
	
	public static void StartScanAnimation(){
		Debug.Log("@@@ UIBinding::StartScanAnimation");
		_pluginBindingClass.CallStatic("_StartScanAnimation");
	}
	
	/// <summary>
	/// The three strings are passed unchanged; any splitting of titles and URLs into separate
	/// buttons happens on the Java side.
	/// </summary>
	public static void ShowDynamicButtons(string buttontitles, string buttonsUrls, string buttonCategory){
		Debug.Log("@@@ UIBinding::ShowDynamicButtons():buttontitles:"+buttontitles+" buttonsUrls:"+buttonsUrls+" buttonCategory:"+buttonCategory);
		_pluginBindingClass.CallStatic("_ShowDynamicButtons",buttontitles,buttonsUrls,buttonCategory);
	}
	
	
	public static void DrawDynamicButtons(){
		Debug.Log("@@@ UIBinding Android::DrawDynamicButtons");
	}
	
	
	
	public static void RemoveDynamicButtons(){
		Debug.Log("@@@ UIBinding::RemoveDynamicButtons");
		_pluginBindingClass.CallStatic("_RemoveDynamicButtons");
	}
	
	public static void ContentAppeared(){
		Debug.Log("@@@ UIBinding::ContentAppeared");
		_pluginBindingClass.CallStatic("_ContentAppeared");
	}
	
	
	public static void ContentDisappeared(){
	}
	

	/// <summary>
	/// Passes the bundle URL and asset name in that order; CancelDownload3DObject below takes no
	/// arguments.
	/// </summary>
	public static void downloadAssetBundle(string assetBundleURL,string assetName){
		Debug.Log("@@@ UIBinding::downloadAssetBundle():assetBundleURL:"+assetBundleURL+" assetName:"+assetName);
		_pluginBindingClass.CallStatic("_downloadAssetBundle",assetBundleURL,assetName);
	}
	
	public static void CancelDownload3DObject(){
		Debug.Log("@@@ UIBinding::CancelDownload3DObject");
		_pluginBindingClass.CallStatic("_CancelDownload3DObject");
	}

	public static void emptyMarkerFound(){
		Debug.Log("@@@ UIBinding::emptyMarkerFound");
		_pluginBindingClass.CallStatic("_emptyMarkerFound");
	}
	
	/// <summary>
	/// Hands a photo to the plugin instance through raw JNI with an explicit int length and a Java
	/// byte array, instead of a CallStatic wrapper. Requires AndroidInitializations to have set
	/// _pluginBindingObj first; otherwise the call throws inside the try and the error is only logged.
	/// </summary>
	public static void SendPhoto(int length, byte[] byteArrPtr){
		Debug.Log("@@@ UIBinding::SendPhoto():length:"+length+" byteArrPtr:"+byteArrPtr);
	
		
		// Copies the managed bytes into a new Java byte array and returns a local JNI reference to
		// it, which is released at the end of this method.
		IntPtr byteArrayValue = AndroidJNIHelper.ConvertToJNIArray(byteArrPtr);
		// The two slots must match the Java parameter order: an int first, then the array
		// reference.
		jvalue[] jArgs = new jvalue[2];
		
		// The length is sent separately from the array, and nothing here checks that it equals
		// byteArrPtr.Length.
		jArgs[0].i = length;
		jArgs[1].l = byteArrayValue;
		
		try{
			// The method is looked up by name on the instance's class, not the static class used
			// by the other wrappers, so _SendPhoto must be an instance method.
			IntPtr methodID = AndroidJNIHelper.GetMethodID(_pluginBindingObj.GetRawClass() , "_SendPhoto");
			AndroidJNI.CallVoidMethod(_pluginBindingObj.GetRawObject(), methodID, jArgs);
		}catch(Exception e){
			// The exception is logged as an error and not rethrown, so the step after the catch
			// still runs.
			Debug.LogError("@@@ UIBinding::SendPhoto():e:"+e.Message);
		}
		// The local array is deleted once the call is done, so photos do not fill the JNI local
		// reference table.
		AndroidJNI.DeleteLocalRef(byteArrayValue);
	}
	
	
		/// <summary>
		/// Passes only an int texture ID to a static Java method, with no byte copy and no local
		/// reference to release.
		/// </summary>
		public static void SendPhoto2(int texID){
			Debug.Log("@@@ UIBinding::SendPhoto():length:"+texID);
			_pluginBindingClass.CallStatic("_SendPhoto2",texID);
		}
		
	
}
