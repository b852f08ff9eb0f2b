// Runs the DrateRix app on the console device: one gesture per line from standard input.
using System;

var device = new Android.Host.Device(typeof(DrateRix.Resource).Assembly, Console.Out);
device.Start();
device.Run(Console.In);
