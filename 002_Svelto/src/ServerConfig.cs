/*
 * Works out the server host once and caches it. GetServerHost first looks for a command-line flag
 * and takes the argument after it; without the flag it reads the first line of a config file under
 * the data path, or uses a decoded fallback when the file does not exist. ResolveIPv4Address turns
 * a host name into the text of its first IPv4 address.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

internal sealed class ServerConfig
{
    private string serverHost;

    public int LocalPort = 8084;

    public int RemotePort = 50005;

    public string DefaultHost = StringDecoder.GetString(-62457810);

    private readonly string configPath = Application.dataPath + StringDecoder.GetString(-62457634);

    public string GetServerHost()
    {
        if (this.serverHost == null)
        {
            bool hostArgFound = false;
            string[] commandLineArgs = Environment.GetCommandLineArgs();
            for (int index = 0; index < commandLineArgs.Length; ++index)
            {
                if (hostArgFound)
                {
                    Print.Log(StringDecoder.GetString(-62457647) + commandLineArgs[index]);
                    this.serverHost = commandLineArgs[index];
                    break;
                }
                // The flag counts only when another argument follows, so a flag given last is
                // ignored and the file is used instead.
                if (commandLineArgs[index].CompareTo(StringDecoder.GetString(-62457613)) == 0 && index + 1 < commandLineArgs.Length)
                    hostArgFound = true;
            }
            if (!hostArgFound)
                this.serverHost = !File.Exists(this.configPath + StringDecoder.GetString(-62457629)) ? StringDecoder.GetString(-62457710) : this.ReadHostFromFile(this.configPath + StringDecoder.GetString(-62457629));
        }
        return this.serverHost;
    }

    private string ReadHostFromFile(string path)
    {
        try
        {
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (StreamReader sr = new StreamReader(fs))
                {
                    string line;
                    // Only the first line is read, and everything from the first decoded marker on
                    // is cut off; an empty file gives a null line, whose exception falls through
                    // to the fallback host.
                    int commentIndex = (line = sr.ReadLine()).IndexOf(StringDecoder.GetString(-62489255));
                    if (commentIndex != -1)
                        line = line.Remove(commentIndex);
                    // Lines containing a certain decoded substring are resolved through DNS; other
                    // lines are used as written.
                    return line.Contains(StringDecoder.GetString(-62457726)) ? this.ResolveIPv4Address(line) : line;
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.ToString());
            return StringDecoder.GetString(-62457710);
        }
    }

    public string ResolveIPv4Address(string hostName)
    {
        try
        {
            foreach (IPAddress address in Dns.GetHostEntry(hostName).AddressList)
            {
                if (address.AddressFamily == AddressFamily.InterNetwork)
                    return address.ToString();
            }
        }
        catch
        {
            Print.Log(StringDecoder.GetString(-62457675));
            // A lookup failure and a name with no IPv4 address both yield an empty string, which
            // GetServerHost then caches as the host.
            return string.Empty;
        }
        return string.Empty;
    }
}
