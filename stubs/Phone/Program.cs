// Phone stand-in: reads one command a line and prints the screen after each.
// dotnet run --project stubs/Phone -- [--api URL] [--data DIR]
using System;
using System.IO;

namespace Phone
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var api = PhoneHost.DefaultApi;
            var data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TelbeLor", "phone");
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--api")
                    api = args[i + 1];
                else if (args[i] == "--data")
                    data = args[i + 1];
            }
            Directory.CreateDirectory(data);
            var phone = new PhoneHost();
            Console.Write(phone.Start(api, Path.GetFullPath(data)));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit")
                    break;
                Console.Write(phone.Execute(line));
            }
            return 0;
        }
    }
}
