using System;
using System.IO;
using Studio.LicenseControl;

// Plays a calling program's part: licenses an application on this machine.
class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 3)
        {
            Console.WriteLine("usage: Example MAC APPID FOLDER");
            return 1;
        }
        // A full path, as a calling program passes its own folder: under Mono's
        // MONO_IOMAP, File.Exists misses a relative path joined with a backslash.
        string folder = Path.GetFullPath(args[2]);
        RegClass reg = new RegClass();
        string code = reg.CreateSiteCode(args[0], args[1]);
        string key = reg.CreateSiteKey(args[0], args[1]);
        Console.WriteLine("site code: " + code);
        Console.WriteLine("site key:  " + key);
        Console.WriteLine("validate:  " + reg.Validate(code, key, "S", folder));
        Console.WriteLine("licence:   " + reg.LoadLicense(folder, code));
        return 0;
    }
}
