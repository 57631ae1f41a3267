/*
 * Static logging hooks for info strings and for sent or received network messages; the static
 * constructor stores NetworkConnection's type.
 */
using System;


using PvP;

public class MessageLogger  {
    static Type loggerType;
    static MessageLogger() {
        loggerType = typeof(NetworkConnection);
    }

    public static void LogInfo(String s) {
    }
    public static void LogPostMessage(NetMessage m) {
    }
    public static void logReceiveMessage(NetMessage m) {
    }
}
