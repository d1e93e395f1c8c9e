// Stand-in for the ToastPlugin's ToastHelper (an Android plug-in; there is no device here): the
// toast is printed as "[Toast] message".
using System;

namespace ToastPlugin
{
    public class ToastHelper
    {
        public static void ShowToast(string message, bool isLong)
        {
            Console.WriteLine("[Toast] " + message);
        }
    }
}
