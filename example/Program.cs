// The native Android app's part: it provides its plugin class, hosts the scene's "MessageReciever"
// object and sends it one message a typed line, "Method" or "Method argument", as UnitySendMessage does.
using System;
using UnityEngine;

AndroidJavaClass.providedClasses.Add("com.jalvatec.xr.java.UIBinding");

GameObject receiver = new GameObject("MessageReciever");
receiver.AddComponent<MessageReciever>();
receiver.SendMessage("Awake");
receiver.SendMessage("Start");

string line;
while((line = Console.ReadLine()) != null){
	string[] parts = line.Trim().Split(' ', 2);
	if(parts[0] == "")
		continue;
	if(parts.Length == 1)
		receiver.SendMessage(parts[0]);
	// The engine hands OnApplicationPause a bool when the Android activity pauses and resumes.
	else if(parts[0] == "OnApplicationPause")
		receiver.SendMessage(parts[0], bool.Parse(parts[1]));
	else
		receiver.SendMessage(parts[0], parts[1]);
}
