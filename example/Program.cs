// The start: `dotnet run --project example [-- --login-type 0]`, then one command a line (README).
using System;
using System.Text;

Console.OutputEncoding = Encoding.UTF8;
int at = Array.IndexOf(args, "--login-type");
Host host = new Host(at >= 0 && at + 1 < args.Length ? int.Parse(args[at + 1]) : 1);
string line;
while ((line = Console.ReadLine()) != null && host.Do(line))
{
}
host.server.Stop();
