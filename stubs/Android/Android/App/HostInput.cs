// Stand-in for what a phone's devices and its sign-in page take from the world (what the camera sees,
// what a scanner reads, a finger on the sensor, a sensor's measurement, the user name typed into a
// login page): on the stand-in device the person at the host answers. Every device and sign-in
// stand-in asks here; the host and tests can set Ask to feed the answers.
using System;

namespace Android.App
{
    public static class HostInput
    {
        /// <summary>Asks the person at the host; by default the prompt goes to AndroidSystem.Screen
        /// and the answer is a line read from the console (null at its end).</summary>
        public static Func<string, string> Ask { get; set; } = AskAtConsole;

        public static string Read(string prompt)
        {
            return (Ask ?? AskAtConsole)(prompt);
        }

        static string AskAtConsole(string prompt)
        {
            AndroidSystem.Screen.WriteLine(prompt);
            AndroidSystem.Screen.Flush();
            return Console.In.ReadLine();
        }
    }
}
