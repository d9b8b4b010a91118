// Stands in for the phone (not part of the app): runs the app and reads the user's commands from
// standard input, one a line, printing the screen after each.
using PhoneHost;

var phone = Phone.Start();
if (!Console.IsInputRedirected)
{
    phone.Say(Phone.Help);
    phone.Do("show");
}
string? line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim().Length == 0 || line.TrimStart().StartsWith("//"))
        continue;
    if (line.Trim() is "quit" or "exit")
        break;
    phone.Say($"> {line.Trim()}");
    phone.Do(line);
}
