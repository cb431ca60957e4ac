// Stand-in of the Unity engine API (UnityEngine), with only the members the scripts and the example call.
// Unity is the host and is not rebuilt: there are no scenes and no renderer, so a scene load and a
// screenshot only print what was asked. The JVM and the native Android app's plugin class are not rebuilt
// either: each call that reaches the native side prints one line, "native: Class.Method(arguments)".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public class GameObject
	{
		public string name;
		List<MonoBehaviour> components = new List<MonoBehaviour>();

		public GameObject(string name){
			this.name = name;
		}

		public T AddComponent<T>() where T : MonoBehaviour, new(){
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		// Calls the method of that name, public or private, on each component, handing on the value when
		// the method takes one. As in the engine, an exception it throws is logged, not passed on.
		public void SendMessage(string methodName, object value = null){
			bool received = false;
			foreach(MonoBehaviour component in components){
				MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
				if(method == null)
					continue;
				received = true;
				try{
					method.Invoke(method.IsStatic ? null : component, method.GetParameters().Length == 1 ? new object[]{value} : null);
				}catch(TargetInvocationException e){
					Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
				}
			}
			if(!received)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class MonoBehaviour
	{
		public GameObject gameObject;

		// There are no scene loads here, so there is nothing to keep the object through.
		public static void DontDestroyOnLoad(GameObject target){
		}
	}

	public static class Debug
	{
		public static void Log(object message){
			Console.Out.WriteLine(message);
		}

		public static void LogError(object message){
			Console.Error.WriteLine(message);
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();

		public static void SetString(string key, string value){
			values[key] = value;
		}

		public static string GetString(string key){
			return values.TryGetValue(key, out string value) ? value : "";
		}
	}

	public static class Application
	{
		public static void LoadLevel(int index){
			Console.Out.WriteLine("scene: LoadLevel(" + index + ")");
		}

		public static void CaptureScreenshot(string filename, int superSize){
			Console.Out.WriteLine("renderer: CaptureScreenshot(" + filename + ", " + superSize + ")");
		}
	}

	public static class Time
	{
		public static float timeScale = 1;
	}

	public struct jvalue
	{
		public int i;
		public IntPtr l;
	}

	// A raw JNI handle leads back to the managed object it stands for.
	static class Handles
	{
		public static IntPtr To(object target){
			return GCHandle.ToIntPtr(GCHandle.Alloc(target));
		}

		public static object From(IntPtr handle){
			return GCHandle.FromIntPtr(handle).Target;
		}

		public static string Format(object arg){
			if(arg == null)
				return "null";
			if(arg is string)
				return "\"" + arg + "\"";
			if(arg is Array)
				return arg.GetType().GetElementType().Name + "[" + ((Array)arg).Length + "]";
			return Convert.ToString(arg, CultureInfo.InvariantCulture);
		}

		public static void PrintNativeCall(object target, string methodName, IEnumerable<object> args){
			Console.Out.WriteLine("native: " + target + "." + methodName + "(" + string.Join(", ", args.Select(Format)) + ")");
		}
	}

	public class AndroidJavaObject
	{
		protected string className;

		public AndroidJavaObject(string className){
			this.className = className;
		}

		public IntPtr GetRawClass(){
			return Handles.To(className);
		}

		public IntPtr GetRawObject(){
			return Handles.To(this);
		}

		public override string ToString(){
			return className + "#instance";
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		// The classes the hosting native app provides; any other name fails as the JVM's class lookup does.
		public static HashSet<string> providedClasses = new HashSet<string>();

		AndroidJavaObject instance;

		public AndroidJavaClass(string className) : base(className){
			if(!providedClasses.Contains(className))
				throw new Exception("java.lang.ClassNotFoundException: " + className);
		}

		public void CallStatic(string methodName, params object[] args){
			Handles.PrintNativeCall(this, methodName, args);
		}

		// The plugin's static "instance" gives its singleton.
		public T CallStatic<T>(string methodName, params object[] args){
			Handles.PrintNativeCall(this, methodName, args);
			if(instance == null)
				instance = new AndroidJavaObject(className);
			return (T)(object)instance;
		}

		public override string ToString(){
			return className;
		}
	}

	public static class AndroidJNIHelper
	{
		public static bool debug;

		// The new array is a local reference, which holds a place in the JVM's table until it is deleted.
		public static IntPtr ConvertToJNIArray(Array array){
			AndroidJNI.localReferences++;
			return Handles.To(array);
		}

		public static IntPtr GetMethodID(IntPtr javaClass, string methodName){
			return Handles.To(methodName);
		}
	}

	public static class AndroidJNI
	{
		public static int localReferences;

		public static int AttachCurrentThread(){
			return 0;
		}

		// Each argument is its object where it holds a reference, else its int.
		public static void CallVoidMethod(IntPtr obj, IntPtr methodID, jvalue[] args){
			Handles.PrintNativeCall(Handles.From(obj), (string)Handles.From(methodID), args.Select(a => a.l != IntPtr.Zero ? Handles.From(a.l) : a.i));
		}

		public static void DeleteLocalRef(IntPtr obj){
			GCHandle.FromIntPtr(obj).Free();
			localReferences--;
		}
	}
}
