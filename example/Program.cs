using System;

// The program's start: the title screen, then typed commands until quit or the end of input.
Host.Start();
foreach (string line in Host.Execute("wait 0")) Console.WriteLine(line);
string command;
while ((command = Console.ReadLine()) != null)
{
	foreach (string line in Host.Execute(command)) Console.WriteLine(line);
	if (command.Trim() == "quit") break;
}
