/*
 * Holds one network adapter's settings as plain properties: observed strings such as name, MAC,
 * DNS servers, NetBIOS, DNS registration, suffix list, IPv6, sMC and sFPS, plus a parallel set of
 * strings prefixed "Calculated" and four boolean flags. The only logic is ClearValues, which puts
 * every property back to an empty or false starting state so one instance can be reused for the
 * next adapter.
 */
using System.Security.Principal;
using System.ServiceProcess;
using System.Management;
using System.Xml.XPath;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Data.SqlClient;

namespace ICE_Audit
{
    /// <summary>
    /// Every property is a plain get/set over its own backing field, with no validation or derived
    /// values, so callers can write any value, including null.
    /// </summary>
    class CurrentNic
    {

        private string _sNICname;
        public string sNICname { get { return _sNICname; } set { _sNICname = value; } }
        private string _sMACaddress;
        public string sMACaddress { get { return _sMACaddress; } set { _sMACaddress = value; } }
        private string _sDNSserverList;
        public string sDNSserverList { get { return _sDNSserverList; } set { _sDNSserverList = value; } }
        private string _sNetBiosSetting;
        public string sNetBiosSetting { get { return _sNetBiosSetting; } set { _sNetBiosSetting = value; } }
        private string _sRegDNSsetting;
        public string sRegDNSsetting { get { return _sRegDNSsetting; } set { _sRegDNSsetting = value; } }
        private string _sDNSsuffixList;
        public string sDNSsuffixList { get { return _sDNSsuffixList; } set { _sDNSsuffixList = value; } }
        private string _sIPv6;
        public string sIPv6 { get { return _sIPv6; } set { _sIPv6 = value; } }
        private string _sMC;
        public string sMC { get { return _sMC; } set { _sMC = value; } }
        private string _sFPS;
        public string sFPS { get { return _sFPS; } set { _sFPS = value; } }
        /// <summary>
        /// These flags start false from field defaults and are only reset by ClearValues; nothing
        /// in this class sets them true.
        /// </summary>
        private bool _bNotPublicNotLocalNet;
        public bool bNotPublicNotLocalNet { get { return _bNotPublicNotLocalNet; } set { _bNotPublicNotLocalNet = value; } }
        private bool _bPrimaryPublicNIC;
        public bool bPrimaryPublicNIC { get { return _bPrimaryPublicNIC; } set { _bPrimaryPublicNIC = value; } }
        private bool _bDNSsuffixListProvided;
        public bool bDNSsuffixListProvided { get { return _bDNSsuffixListProvided; } set { _bDNSsuffixListProvided = value; } }
        private bool _bDNSserverListProvided;
        public bool bDNSserverListProvided { get { return _bDNSserverListProvided; } set { _bDNSserverListProvided = value; } }
        /// <summary>
        /// The Calculated strings mirror the observed strings above. This class never compares or
        /// fills them, so pairing each with its counterpart is left to the caller.
        /// </summary>
        private string _sCalculatedDNSsuffixList;
        public string sCalculatedDNSsuffixList { get { return _sCalculatedDNSsuffixList; } set { _sCalculatedDNSsuffixList = value; } }
        private string _sCalculatedDNSserverList;
        public string sCalculatedDNSserverList { get { return _sCalculatedDNSserverList; } set { _sCalculatedDNSserverList = value; } }
        private string _sCalculatedNetBiosSetting;
        public string sCalculatedNetBiosSetting { get { return _sCalculatedNetBiosSetting; } set { _sCalculatedNetBiosSetting = value; } }
        private string _sCalculatedFPSsetting;
        public string sCalculatedFPSsetting { get { return _sCalculatedFPSsetting; } set { _sCalculatedFPSsetting = value; } }
        private string _sCalculatedMCsetting;
        public string sCalculatedMCsetting { get { return _sCalculatedMCsetting; } set { _sCalculatedMCsetting = value; } }
        private string _sCalculatedRegDNSsetting;
        public string sCalculatedRegDNSsetting { get { return _sCalculatedRegDNSsetting; } set { _sCalculatedRegDNSsetting = value; } }

        /// <summary>
        /// Resets strings to "" rather than null, so later Length or Contains calls on them cannot
        /// throw a null reference. It returns the text "true", not a bool, and has no path that
        /// returns anything else.
        /// </summary>
        public string ClearValues()
        {

            sNICname = "";
            sMACaddress = "";
            sDNSserverList = "";
            sNetBiosSetting = "";
            sRegDNSsetting = "";
            sDNSsuffixList = "";
            sIPv6 = "";
            sMC = "";
            sFPS = "";
            bNotPublicNotLocalNet = false;
            bPrimaryPublicNIC = false;
            bDNSsuffixListProvided = false;
            bDNSserverListProvided = false;
            sCalculatedDNSsuffixList = "";
            sCalculatedDNSserverList = "";
            sCalculatedNetBiosSetting = "";
            sCalculatedFPSsetting = "";
            sCalculatedMCsetting = "";
            sCalculatedRegDNSsetting = "";

            return "true";
        }

    }
}
