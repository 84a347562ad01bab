using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using QuaraRen;

namespace MelveVo
{
    /// <summary>
    /// Appends entries to one log file. The lock serializes writers in this process, FileShare.None
    /// keeps other openers out during a write, and any failure is swallowed, losing the entry.
    /// </summary>
    internal static class Logging
    {
        /// <summary>
        /// 15 * 1024 * 1024 = 15728640 bytes.
        /// </summary>
        private const int MaxLengthBytes = 15728640; //15 mB
        public static string LogFile { get { return Database.AppDataFolder + @"\Events.log"; } }
        private static readonly object LogLockObj = new object();
        public static void WriteLog( String source, String message, EventLogEntryType type )
        { WriteLog( source, message, type, (string) null ); }
        public static void WriteLog( String source, String message, EventLogEntryType type, bool includeCurrentStackTrace )
        {
            // Skipping one frame leaves this overload out of the trace; false omits file and line
            // info.
            WriteLog( source, message, type, includeCurrentStackTrace ? new StackTrace( 1, false ).ToString() : null );
        }
        public static void WriteLog(
            String source, String message, EventLogEntryType type, String stackTrace )
        {
            lock ( LogLockObj )
            {
                try
                {
                    // ReadWrite is needed because trimming reads the tail of the file back.
                    using ( FileStream fs = new FileStream( LogFile, FileMode.OpenOrCreate, FileAccess.ReadWrite,
                                                            FileShare.None ) )
                    using ( var file = new StreamWriter( fs ) )
                    {
                        var version = "EXTERNAL";
                        
                        // OpenOrCreate starts at position 0, so without this seek the entry would
                        // overwrite the start of the file. Done before any write, while the
                        // writer's buffer is still empty.
                        fs.Seek( 0, SeekOrigin.End );
                        file.WriteLine( new string( '-', 80 ) );
                        file.WriteLine( "{0:d/MM/yyyy h:mm:ss tt} {1}", DateTime.Now, type );
                        file.WriteLine( "Source:      {0}", source );
                        file.WriteLine( "App Ver:     {0} ({1})", Assembly.GetExecutingAssembly().GetName().Version,version );
                        file.WriteLine( "User:        {0}\\{1}", Environment.UserDomainName, Environment.UserName );
                        file.WriteLine( "Computer:    {0}", Environment.MachineName );
                        file.WriteLine( "Processors:  {0}", Environment.ProcessorCount );
                        file.WriteLine( "OS:          {0} ({1})", Environment.OSVersion,
                                        Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit" );
                        file.WriteLine( "Runtime:     {0}", Environment.Version );
                        file.WriteLine( "64-bit Proc: {0}", Environment.Is64BitProcess ? "yes" : "no" );
                        // WordWrap ends every line with a newline, the last included; trimming
                        // avoids a blank line after WriteLine's own.
                        file.WriteLine( "Message:     {0}", WordWrap( message, 80 ).TrimEnd( '\r', '\n' ) );
                        if ( !String.IsNullOrWhiteSpace( stackTrace ) )
                            file.WriteLine( "Full Info:   {0}", stackTrace );
                        // Flushed so fs.Length includes this entry before the size check.
                        file.Flush();
                        // Keeps only the newest MaxLengthBytes bytes. Example: a file of 15728640
                        // + 2048 bytes loses its first 2048 bytes. The cut may fall inside an
                        // entry.
                        if ( fs.Length > MaxLengthBytes )
                        {
                            using ( var ms = new MemoryStream( MaxLengthBytes ) )
                            {
                                fs.Seek( -MaxLengthBytes, SeekOrigin.End ); //Start there
                                fs.CopyTo( ms ); //Buffer the last 15 mB
                                // The tail is already buffered, so truncating loses nothing; the
                                // buffer then overwrites the file from the start.
                                fs.SetLength( MaxLengthBytes ); //Truncate file to only that last big bit
                                fs.Position = 0; //Return position to the front
                                ms.Seek( 0, SeekOrigin.Begin );
                                ms.CopyTo( fs ); //Write only those last megs back into the file
                                fs.Flush();
                            }
                        }
                    }
                }
                catch ( Exception )
                {
                    //Ignore, make sure log writing failure doesn't crash us
                }
            }
        }

        /// <summary>
        /// Takes text and puts line breaks in so no line is longer than width.
        /// Note that this will respect forced line breaks in the text.
        /// </summary>
        /// <param name="text">Text to word wrap</param>
        /// <param name="width">Maximum Length of one line</param>
        /// <returns>A text with words wrapped</returns>
        public static string WordWrap( string text, int width )
        {
            // Every output line, the last included, ends with Environment.NewLine. Example: "aaa
            // bbb" at width 5 gives "aaa" and "bbb" as two lines. A null text throws.
            int pos, next;
            var sb = new StringBuilder();

            // Lucidity check
            if ( width < 1 )
                return text;

            // Parse each line of text
            for ( pos = 0; pos < text.Length; pos = next )
            {
                // Find end of line
                int eol = text.IndexOf( Environment.NewLine, pos );

                // A last line without a trailing newline runs to the end of the text.
                if ( eol == -1 )
                    next = eol = text.Length;
                else
                    next = eol + Environment.NewLine.Length;

                // Copy this line of text, breaking into smaller lines as needed

                if ( eol > pos )
                {
                    do
                    {
                        int len = eol - pos;

                        if ( len > width )
                            len = BreakLine( text, pos, width );

                        sb.Append( text, pos, len );
                        sb.Append( Environment.NewLine );

                        // Trim whitespace following break
                        pos += len;

                        // Whitespace after a break is dropped so the next line does not start with
                        // it.
                        while ( pos < eol && Char.IsWhiteSpace( text[pos] ) )
                            pos++;
                    } while ( eol > pos );
                }
                else sb.Append( Environment.NewLine );
                // Empty line
            }

            return sb.ToString();
        }

        /// <summary>
        /// Locates position to break the given line so as to avoid
        /// breaking words.
        /// </summary>
        /// <param name="text">String that contains line of text</param>
        /// <param name="pos">Index where line of text starts</param>
        /// <param name="max">Maximum line length</param>
        /// <returns>The modified line length</returns>
        private static int BreakLine( string text, int pos, int max )
        {
            // Find last whitespace in line
            int i = max;

            // The scan starts at text[pos + max], one past the allowed width, so a space right
            // after a full-width word still allows breaking at max. Callers pass only lines longer
            // than max, so that index stays inside the line. With no whitespace the word is split
            // at max. If the only whitespace opens the line, 0 is returned and the caller emits an
            // empty line, then skips it.
            while ( i >= 0 && !Char.IsWhiteSpace( text[pos + i] ) )
                i--;

            // If no whitespace found, break at maximum length
            if ( i < 0 )
                return max;

            // Find start of whitespace
            while ( i >= 0 && Char.IsWhiteSpace( text[pos + i] ) )
                i--;

            // Return length of text before whitespace
            return i + 1;
        }
    }
}
