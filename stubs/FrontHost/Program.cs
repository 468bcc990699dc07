// Stand-in for iikoFront, the register program, which can't be had: it does the register's part
// for the plug-in and no more. Its arguments: the terminal's name, the restaurant's name, the
// restaurant's department code, then the names of the terminal's points of sale; what is left off
// stays unset. It loads the plug-in, waits for a line or the end of input, then unloads it.
using System;
using System.Linq;
using Resto.Front.Api;

static class Program
{
    static void Main(string[] args)
    {
        PluginContext.Log = new HostLog(Console.Out);
        PluginContext.Operations = new OperationService(args.ElementAtOrDefault(0), args.ElementAtOrDefault(1), args.ElementAtOrDefault(2), args.Skip(3).ToArray());
        IFrontPlugin plugin = new Plugin.EntryPoint();
        Console.ReadLine();
        plugin.Dispose();
    }
}
