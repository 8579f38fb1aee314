// Plays the phone: starts the app's launcher activity, as Android would (see README.md).
Console.WriteLine("AndroidHost");
