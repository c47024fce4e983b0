using System;

namespace Example
{
    /// <summary>
    /// Starts the character-creation scene and runs one typed command a line until the input ends.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Scene scene = new Scene();
            Console.WriteLine("commands: start CONTEXT, hover NAME, click NAME, type TEXT, press|hold|release ACTION, slide NAME X Y, pick NAME R G B, drag NAME DX, joystick on|off, show");

            string strLine;
            while ((strLine = Console.ReadLine()) != null)
            {
                if (strLine.Trim().Length > 0)
                    scene.Run(strLine.Trim());
            }
        }
    }
}
