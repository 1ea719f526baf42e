/*
 * Estimates server time: setting baseServerTime records the device clock, and time adds device
 * time elapsed since; 90 seconds later it returns the server value plus 90 seconds. Until set,
 * time returns DateTime.Now.
 */
using System;

public static class MUGameTime {
    private static DateTime s_baseDeviceTime;
    private static DateTime s_baseServerTime = DateTime.MinValue;

    public static DateTime baseServerTime {
        get {
            return s_baseServerTime;
        }

        set {
            s_baseServerTime = value;
            s_baseDeviceTime = DateTime.Now;
        }
    }

    public static DateTime time {
        get {
            if(s_baseServerTime == DateTime.MinValue) {
                return DateTime.Now;
            }
            return s_baseServerTime + (DateTime.Now - s_baseDeviceTime);
        }
    }
}
