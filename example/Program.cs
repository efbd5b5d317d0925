// Drives programmer 0 through JM3: logs on, downloads the project file given on the command line,
// opens it, runs PROG_AUTO and prints the result.
using System.Text;
using WindowsFormsApp1;

if (args.Length != 1)
{
    Console.WriteLine("usage: dotnet run --project example -- PROJECT_FILE");
    return 1;
}

if (!Ok("JM_LOGON", JM3.JM_LOGON(JM3.MODE_MONITOR, null)))
    return 1;
Console.WriteLine($"JM_VER: {JM3.JM_VER()}, JM_VERSION: {JM3.JM_VERSION(0)}, JM_SNO: {JM3.JM_SNO(0)}");

byte[] name = new byte[260];
// The path goes in as zero-terminated UTF-8 to slot 0 of programmer 0; the || stops at the first
// failure, so JM_FID runs only after a good download.
if (!Ok("JM_DOWNLOAD", JM3.JM_DOWNLOAD(0, 0, Encoding.UTF8.GetBytes(args[0] + "\0")))
    || !Ok("JM_FID", JM3.JM_FID(0, 0, name)))
    return 1;
Console.WriteLine("JM_FID: " + Encoding.UTF8.GetString(name, 0, Array.IndexOf(name, (byte)0)));

if (!Ok("JM_OPENJMO", JM3.JM_OPENJMO(0, 0)) || !Ok("JM_START", JM3.JM_START(0, JM3.PROG_AUTO)))
    return 1;
uint status = JM3.JM_JM(0);
// bOK is tested first, so a status with both bits set prints bOK.
string result = (status & JM3.bOK) != 0 ? "bOK" : (status & JM3.bNG) != 0 ? "bNG" : "neither bOK nor bNG";
Console.WriteLine($"JM_JM: {result}, JM_COUNTER: {JM3.JM_COUNTER(0)}");
return Ok("JM_LOGOFF", JM3.JM_LOGOFF()) ? 0 : 1;

// Prints the call name and its code only when the code differs from JM3.OK, and returns whether it
// matched.
static bool Ok(string call, uint code)
{
    if (code != JM3.OK)
        Console.WriteLine($"{call} returned {code}");
    return code == JM3.OK;
}
