/*
 * Declares the late-bound IDispatch interface through which COM clients receive four callbacks,
 * one of them carrying a string.
 */
using System;
using System.Runtime.InteropServices;

namespace CyreVio {
	[Guid("E9A2156C-9B66-4c61-8155-A55E134CD250"),
		InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface EventInterface {
		[DispId(1000)]
		void NetEvent(string s);

		[DispId(1001)]
		void TableMapEvent();

		[DispId(1002)]
		void TableMapLeftSideEvent();

        [DispId(1003)]
        void ConnectionLost();

	}
}
