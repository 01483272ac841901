// The stand-in phone's program: starts the app (online, or offline when given "offline") and
// reads the user's actions, one a line, printing the screen after each.
using Android;
using PACE;

var phone = Phone.Start<MainApplication, MainActivity>(!args.Contains("offline"));
Console.Write(phone.Screen());
for (string line; (line = Console.ReadLine()) != null;)
{
	line = line.Trim();
	if (line is "online" or "offline")
		phone.SetOnline(line == "online");
	else if (line.StartsWith("open "))
		phone.Open(line[5..].Trim());
	else if (line == "back")
	{
		if (!phone.Back())
		{
			Console.WriteLine("The activity closed.");
			return;
		}
	}
	else if (!phone.Tap(line))
		Console.WriteLine($"Not a command, nor a button on screen: {line}");
	Console.Write(phone.Screen());
}
