/*
 * Reshapes text for display by passing it through ArabicFixerTool.FixLine one line at a time. The
 * main work happens in the three-argument Fix, which stores the tashkeel and Hindu-number options
 * in static fields of ArabicFixerTool, and those values stay set for later calls. The overload
 * that takes rtl keeps words with cased letters as they are and sends the runs of words between
 * them through Fix.
 */
using System;

namespace Alrafen.I18n
{
    /// <summary>
    /// see https://forum.unity3d.com/threads/arabic-language-font.60925/
    /// </summary>
    public class ArabicFixer
    {
        /// <summary>
        /// Defaults: tashkeel hidden and Hindu numbers on.
        /// </summary>
        public static string Fix( string str )
        {
            return ( Fix( str, false, true ) );
        }

        public static string Fix( string str, bool rtl )
        {
            if ( rtl )
            {
                return ( Fix( str ) );
            }
            else
            {
                string[] brokenLines = str.Split( new char[] { ' ' } );
                string outputLines = "";
                string brokenLinesOneLine = "";

                foreach ( string lineF in brokenLines )
                {
                    // A word counts as cased when its middle character, once lowercased, is a
                    // lowercase letter, and Arabic letters have no case so they fail this test.
                    // E.g. "hi سلام there" first gives Fix("") + "hi ", then holds "سلام " until
                    // "there" flushes it as Fix("سلام ") + "there ".
                    if ( lineF.Length > 0 && char.IsLower( lineF.ToLower()[ lineF.Length / 2 ] ) )
                    {
                        outputLines += Fix( brokenLinesOneLine ) + lineF + " ";
                        brokenLinesOneLine = "";
                    }
                    else
                    {
                        brokenLinesOneLine += lineF + " ";
                    }
                }

                // Flushes the run of uncased words left after the last cased word.
                if ( brokenLinesOneLine != "" )
                {
                    outputLines += Fix( brokenLinesOneLine );
                }

                return ( outputLines );
            }
        }
        public static String Fix( String str, bool showTashkeel, bool useHinduNumbers )
        {
            ArabicFixerTool.showTashkeel = showTashkeel;
            ArabicFixerTool.useHinduNumbers = useHinduNumbers;

            //adding /n in this way because - xml method returns /n and the displayed text not multilined

            if ( str.Contains( "\n" ) )
            {
                // Normalizes "\r\n" and "\n" so the split below needs a single separator.
                str = str.Replace( "\r\n", "\n" ).Replace( "\n", Environment.NewLine );
            }

            // Each line is fixed on its own and the lines are joined again with
            // Environment.NewLine, so the line breaks survive the reshaping.
            if ( str.Contains( Environment.NewLine ) )
            {
                // I've merged Environment.NewLine and /n which is same
                string[] lines = str.Split( new string[] { Environment.NewLine }, StringSplitOptions.None );

                if ( lines.Length == 0 )
                {
                    return ( ArabicFixerTool.FixLine( str ) );
                }
                else if ( lines.Length == 1 )
                {
                    return ( ArabicFixerTool.FixLine( str ) );
                }
                else
                {
                    String finalString = ArabicFixerTool.FixLine( lines[ 0 ] );

                    for ( int nLines = 1; nLines < lines.Length; nLines++ )
                    {
                        finalString += Environment.NewLine + ArabicFixerTool.FixLine( lines[ nLines ] );
                    }

                    return ( finalString );
                }
            }

            return ( ArabicFixerTool.FixLine( str ) );
        }

        public static String Fix( String str, bool showTashkeel, bool combineTashkeel, bool useHinduNumbers )
        {
            // This is the only place that sets combineTashkeel, so the other overloads keep
            // whatever value an earlier call stored.
            ArabicFixerTool.combineTashkeel = combineTashkeel;

            return ( Fix( str, showTashkeel, useHinduNumbers ) );
        }
    }
}
