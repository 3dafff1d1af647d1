/*
 * Splits the process command line with the Windows shell parser and copies each argument into the
 * static argv, with the count in argc, so every instance shares them.
 */
using System;
using System.Runtime.InteropServices;
  public class CommandLine
  {
      [DllImport("shell32.dll")]
      static extern IntPtr CommandLineToArgvW(IntPtr lpCmdLine, out int pNumArgs);
      [DllImport("kernel32.dll")]
      static extern IntPtr GlobalFree(IntPtr hMem);
      [DllImport("kernel32.dll")]
      static extern IntPtr GetCommandLineW();
      public static string[] argv = null;
      public static int argc = 0;
      public void CmdLineToArgvW(){
          IntPtr ptrToCmdLine = CommandLineToArgvW(GetCommandLineW(), out argc);
          try{
              argv = new String[argc];
              for(int i=0; i<argc; i++){
                  // The returned block holds one pointer per argument, so entry i sits at byte
                  // offset i times the pointer size.
                  IntPtr p = Marshal.ReadIntPtr(ptrToCmdLine, i * IntPtr.Size);
                  argv[i] = Marshal.PtrToStringAuto(p);
              }
          }finally{GlobalFree(ptrToCmdLine);}
      }
  }
