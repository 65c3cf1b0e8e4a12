// Starts the game at HomeScene and plays the commands on standard input, one a line, printing the
// screen after each. It ends at the end of the input or when the game quits.
using UnityEngine;

bool quit = false;
Application.quitting += () => quit = true;
Host.Start ();
Console.WriteLine (Host.Screen ());
string line;
while (!quit && (line = Console.ReadLine ()) != null) {
	Console.WriteLine ("> " + line);
	Host.Run (line);
	Console.WriteLine (Host.Screen ());
}
if (quit) {
	Console.WriteLine ("the game quit");
}
