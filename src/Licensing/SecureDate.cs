/*
 * Supplies a date for today, preferring a date fetched over the internet, then the newest
 * temp-directory file's write time, then the local clock. The value is computed once, on first
 * access to Today, and reused for the rest of the process.
 */
using System;
using System.IO;
using System.Globalization;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Licensing;

namespace IXRARIX.Licensing {
    class SecureDate
    {
        static Lazy<DateTime> mToday;
        public static DateTime Today { get { return mToday.Value; } }

        static SecureDate()
        {
            // The true flag makes the Lazy thread-safe, so concurrent first reads run GetDate once
            // and share its result.
            mToday = new Lazy<DateTime>(GetDate, true);
        }

        static DateTime GetDate()
        {
            try
            {
                // An exception from either source, such as First on an empty temp folder, abandons
                // both and falls back to the local clock.
                return GetInternetToday() ?? GetTempFileToday() ?? DateTime.Today;
            }
            catch
            {
                return DateTime.Today;
            }
        }

        static DateTime? GetTempFileToday() {
            DateTime today = DateTime.Today.Date;
            DirectoryInfo dirInfo = new DirectoryInfo(Path.GetTempPath());
            FileInfo fileInfo = dirInfo.GetFiles()
                .OrderByDescending(f => f.LastWriteTime)
                .First();

            // A write time before midnight of the local date is ignored, so this source never
            // reports a day earlier than the local clock's.
            if ( fileInfo != null && fileInfo.LastWriteTime >= today ) {
                return fileInfo.LastWriteTime;
            }
            return null;
        }

        static DateTime? GetInternetToday()
        {
            var input = Internet.GetTextFile( "https://www.trialserver.example/freetrial/date" );
            if (input != null)
            {
                DateTime date = new DateTime();
                // Only text in exact month/day/year form with a 24-hour time is accepted; any
                // other format returns null.
                if (DateTime.TryParseExact(input, "MM/dd/yyyy H:mm:ss", new CultureInfo("en-US"), DateTimeStyles.None, out date))
                {
                    return date;
                }
            }
            return null;
        }
    }
}
