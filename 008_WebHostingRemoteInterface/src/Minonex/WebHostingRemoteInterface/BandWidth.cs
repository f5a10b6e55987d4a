using System;

namespace Minonex.Remoting.WebHosting
{
    using System;

    
    /// <summary>
    /// Class to describe the bandwidth details.
    /// </summary>
    [Serializable]
    public class BandWidth
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BandWidth()
        {

            this.totalHttpIn = 0.0;
            this.totalHttpOut = 0.0;
            this.totalFtpIn = 0.0;
            this.totalFtpOut = 0.0;
            this.totalUsage = 0.0;
            this.timeIntervalW3SVC = 0;
            this.timeIntervalMSFTPSVC = 0;
        }

        /// <summary>
        /// Total HTTP sent.
        /// </summary>
        public double totalHttpIn;

        /// <summary>
        /// Total HTTP received
        /// </summary>
        public double totalHttpOut;

        /// <summary>
        /// Total FTP sent.
        /// </summary>
        public double totalFtpIn;

        /// <summary>
        /// Total FTP received
        /// </summary>
        public double totalFtpOut;

        /// <summary>
        /// Total Bandwidth usage
        /// </summary>
        public double totalUsage;

        /// <summary>
        /// Time Interval of W3SVC Log file
        /// </summary>
        public int timeIntervalW3SVC;

        /// <summary>
        /// Time Interval of MSFTPSVC Log file
        /// </summary>
        public int timeIntervalMSFTPSVC;

        
    }
}
