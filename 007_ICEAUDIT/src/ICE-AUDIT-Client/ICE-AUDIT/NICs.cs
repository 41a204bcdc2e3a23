/*
 * Reads the local machine's network adapters through WMI and sets Windows network settings, with
 * results kept in public string fields. The constructor lists each
 * Win32_NetworkAdapterConfiguration and looks up the Win32_NetworkAdapter with the same MAC to get
 * its connection name. Names containing "exnet" or "public" count as public and all others as
 * non-public, building comma-separated name and MAC lists. From static public adapters it also
 * records the primary IP, mask, gateway and DNS, then builds a binding order. The Set and Disable
 * methods change DNS servers, NetBIOS, the DNS suffix search list and dynamic DNS registration.
 * Each reads its setting back and leaves a SUCCESS or FAIL report in its sResult field, which
 * callers read after the call.
 */
using System;
using System.Linq;
using System.Security.Principal;
using System.ServiceProcess;
using System.Management;
using System.Xml.XPath;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Data;
using System.Data.SqlClient;

namespace ICE_Audit
{
    class NICs
    {

        // Used To Record Current NIC
        public string sPublicNICnames = "";
        /// <summary>
        /// Comma-separated MACs of public adapters; duplicates are kept out by a substring Contains
        /// test on this string.
        /// </summary>
        public string sPublicNICmacs = "";
        /// <summary>
        /// Counts every pass where the MAC and name were not both already recorded, so it can
        /// exceed the number of distinct MACs.
        /// </summary>
        public Int16 iPublicNICcount = 0;
        /// <summary>
        /// These primary fields are filled only from static-IP public adapters. Each one becomes
        /// "not provided" when WMI returns no array for it.
        /// </summary>
        public string sPrimaryPublicNICip = "";
        public string sPrimaryPublicNICmac = "";
        /// <summary>
        /// Never holds the WAN miniport MACs listed in sWANminiportMACs.
        /// </summary>
        public string sNonPublicNICmacs = "";
        public string sPrimaryPublicNICname = "";
        public string sPrimaryPublicNICnetmask = "";
        public string sPrimaryPublicNICgateway = "";
        public string sPrimaryPublicNICdns = "";
        public string sNonPublicNICnames = "";
        /// <summary>
        /// Same as sNonPublicNICnames except that a name exactly equal to "localnet" is left out.
        /// </summary>
        public string sNonPublicNonLocalNetNICnames = "";
        /// <summary>
        /// Built once at the end of the constructor: the team or primary public name, then
        /// localnet, backupnet, servicenet, privatenet and heartbeat, with each found name joined
        /// by commas.
        /// </summary>
        public string sBindingListInDesiredOrder = "";


        /// <summary>
        /// Each of these is overwritten by its matching method on every call and holds a multi-line
        /// report.
        /// </summary>
        public string sResultSetDNSservers = "";
        public string sResultDisableNetBios = "";
        public string sResultSetDNSsearchOrder = "";
        public string sResultSetDNSregistration = "";
        /// <summary>
        /// Line separator used between report lines in the sResult fields.
        /// </summary>
        public string sCRLF = "\r\n";

        /// <summary>
        /// Membership is tested with Contains on this comma list, so a MAC must match the text form
        /// WMI reports.
        /// </summary>
        public string sWANminiportMACs = "50:50:54:50:30:30,33:50:6F:45:30:30";
        // we will ignore the above 2 mac address as they are not real physical NICs
        // 50-50-54-50-30-30 is the vmware WAN miniport
        // 33-50-6F-45-30-30 is the WAN miniport (IP)
        private string sVirtualAdapterDescriptionList = "Microsoft Network Adapter Multiplexor Driver,BASP Virtual Adapter,team : publicnetteam,hp network teaming virtual miniport driver";
        /// <summary>
        /// Set when any adapter's lowered Description occurs anywhere inside the lowered
        /// sVirtualAdapterDescriptionList, so a description matching only part of an entry also
        /// counts. Once true it is never reset.
        /// </summary>
        public bool bServerHasTeamNic = false;
        /// <summary>
        /// The mixed-case team name; comparisons with it lower both sides first.
        /// </summary>
        private string sTeamedNicName = "PublicNetTeam";


        /// <summary>
        /// Does all discovery at construction. Errors from Connect or the outer query are not
        /// caught and escape the constructor; only the per-adapter body is wrapped in try.
        /// </summary>
        public NICs()
        {
            string sTempNicname;
            string sTempBindinglistInDesiredOrder = "";

            ConnectionOptions oConn = new ConnectionOptions();

            // Connects to the local root\cimv2 namespace, which both the outer configuration query
            // and the per-MAC adapter query use.
            ManagementScope oMs = new ManagementScope("\\\\localhost\\root\\cimv2", oConn);
            oMs.Connect();

            ObjectQuery oQuery = new ObjectQuery("Select * from Win32_NetworkAdapterConfiguration");
            ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(oMs, oQuery);

            ManagementObjectCollection oReturnCollection = oSearcher.Get();

            foreach (ManagementObject oMO in oReturnCollection)
            {
                // Checked before this adapter's name is resolved, so the team flag already applies
                // to the same adapter's pass below.
                if (sVirtualAdapterDescriptionList.ToLower().Contains(oMO["Description"].ToString().ToLower()))
                    bServerHasTeamNic = true;

                // first we need to determine the NIC connection name

                SelectQuery seQuery = new SelectQuery("Select * from Win32_NetworkAdapter Where (MacAddress='" + oMO["MacAddress"] + "')");
                // Joins the configuration to its adapter by MAC, because the connection name lives
                // on Win32_NetworkAdapter and not on the configuration class.
                ManagementObjectSearcher seSearcher = new ManagementObjectSearcher(oMs, seQuery);

                ManagementObjectCollection seCollection = seSearcher.Get();

                foreach (ManagementObject seMO in seCollection)
                {
                    // A failure here is logged and the loop moves to the next match. Any appends
                    // made before the exception stay in the lists.
                    try //sometimes getting errors with PnPDEvice query
                    {

                        // if the server has a team device then make this NIC name the team name
                        if (bServerHasTeamNic)
                            sPublicNICnames = sTeamedNicName;


                        // Convert.ToString turns a null NetConnectionID into "", so adapters
                        // without a connection name fall to the non-public branch.
                        sTempNicname = System.Convert.ToString(seMO["NetConnectionID"]);
                        sTempNicname = sTempNicname.ToLower();



                        // Matches a substring of the lowered name, so "Exnet 2" becomes "exnet 2"
                        // and counts as public, while "LocalNet" goes to the else branch.
                        if (sTempNicname.Contains("exnet") || sTempNicname.Contains("public"))
                        {
                            System.Console.WriteLine(" debug info currently processing " + sTempNicname + " primary public NIC is " + sPrimaryPublicNICname);
                            // Skips recording only when both the MAC and the name are already
                            // present; a known MAC with a new name still adds the name and raises
                            // the count.
                            if (!(sPublicNICmacs.Contains(oMO["MACAddress"].ToString()) && sPublicNICnames.Contains(sTempNicname)))
                            {
                                // record the public NIC name and mac address
                                iPublicNICcount++;
                                // The first name starts the list and later ones are added with a
                                // comma, for example "exnet" then "exnet,public2".
                                if (sPublicNICnames == "") sPublicNICnames += sTempNicname; else sPublicNICnames = sPublicNICnames + "," + sTempNicname;
                                // The MAC is added only if not already listed, even when the name
                                // above was added.
                                if (!(sPublicNICmacs.Contains(oMO["MACAddress"].ToString()))) { if (sPublicNICmacs.Length == 0) sPublicNICmacs = sPublicNICmacs + oMO["MACAddress"]; else sPublicNICmacs = sPublicNICmacs + "," + oMO["MACAddress"]; }

                            }

                            // WMI's boolean DHCPEnabled becomes the text "False" through ToString,
                            // so only static-address adapters go on.
                            if (oMO["DHCPenabled"].ToString() == "False")
                            {
                                // this is a static IP NIC
                                // is this a  primary public NIC?
                                // only if it is not already containing the teamed NIC name 
                                if (!(sPrimaryPublicNICname.ToLower().Contains(sTeamedNicName.ToLower()))) sPrimaryPublicNICname = sTempNicname;
                                // When several static public adapters exist, the last one
                                // processed supplies the MAC, IP, mask and gateway. The name is
                                // kept once it already contains the team name.
                                sPrimaryPublicNICmac = oMO["MacAddress"].ToString();

                                // get IP addresses
                                string[] ipsListIPaddresses = (string[])oMO["IPAddress"];
                                // Only the first entry of each WMI address array is kept.
                                if (ipsListIPaddresses != null) sPrimaryPublicNICip = ipsListIPaddresses[0]; else sPrimaryPublicNICip = "not provided";

                                // get Subnet Mask
                                string[] ipsListIPsubnet = (string[])oMO["IPSubnet"];
                                if (ipsListIPsubnet != null) sPrimaryPublicNICnetmask = ipsListIPsubnet[0]; else sPrimaryPublicNICnetmask = "not provided";

                                // get Default Gateway
                                string[] ipsListIPGateway = (string[])oMO["DefaultIPGateway"];
                                if (ipsListIPGateway != null) sPrimaryPublicNICgateway = ipsListIPGateway[0]; else sPrimaryPublicNICgateway = "not provided";

                                // get DNS server list
                                string[] ipsListDNSs = (string[])oMO["DNSServerSearchOrder"];
                                // DNS entries are appended across every static public adapter
                                // because the field is not cleared between them, and a later
                                // adapter with no list replaces it all with "not provided".
                                if (ipsListDNSs != null)
                                {
                                    foreach (string sTemp in ipsListDNSs)
                                    {
                                        if (sPrimaryPublicNICdns.Length == 0) sPrimaryPublicNICdns += sTemp;
                                        else sPrimaryPublicNICdns = sPrimaryPublicNICdns + "," + sTemp;
                                    }
                                }
                                else sPrimaryPublicNICdns = "not provided";

                            }

                        }
                        // below means the NIC is not exposed to public networks.
                        else
                        {
                            // Adapters with no connection name are kept out of both name lists,
                            // but their MAC still reaches sNonPublicNICmacs below.
                            if (sTempNicname.Length != 0)
                            {
                                if (sNonPublicNICnames.Length == 0) sNonPublicNICnames += sTempNicname; else sNonPublicNICnames = sNonPublicNICnames + "," + sTempNicname;
                                // Only the exact name "localnet" (8 characters) is left out of the
                                // non-local list; "localnet2" is still added.
                                if (sTempNicname.Contains("localnet") & sTempNicname.Length == 8)
                                {
                                    //do not add it as it is self contained localnet
                                }
                                else
                                {
                                    if (sNonPublicNonLocalNetNICnames.Length == 0) sNonPublicNonLocalNetNICnames += sTempNicname; else sNonPublicNonLocalNetNICnames = sNonPublicNonLocalNetNICnames + "," + sTempNicname;
                                }
                            }

                            // Adds the MAC unless it is already listed or is one of the WAN
                            // miniport MACs.
                            if (!(sNonPublicNICmacs.Contains(oMO["MACAddress"].ToString()) || sWANminiportMACs.Contains(oMO["MACAddress"].ToString())))
                            { if (sNonPublicNICmacs.Length == 0) sNonPublicNICmacs = sNonPublicNICmacs + oMO["MACAddress"]; else sNonPublicNICmacs = sNonPublicNICmacs + "," + oMO["MACAddress"]; }
                        }
                    }
                    catch (System.Exception e)
                    {
                        // Prints the whole exception and carries on with the next adapter.
                        System.Console.WriteLine("{0} Exception caught.", e);
                    }
                }
            }
            System.Console.WriteLine("sPublicNICnames = " + sPublicNICnames);
            // figure out preferred binding list for NICs from what we have learned above

            sTempNicname = "";
            // The first binding slot goes to the last public name containing "team" and falls back
            // to the primary public NIC name.
            sTempNicname = FindNIC(sPublicNICnames, "team");
            if (sTempNicname.Length == 0) { sTempNicname = sPrimaryPublicNICname; }
            // If neither is found the first slot stays empty, so the list then starts with a
            // comma, for example ",localnet".
            if (sTempNicname.Length > 0) sTempBindinglistInDesiredOrder = sTempNicname;

            sTempNicname = FindNIC(sNonPublicNICnames, "localnet");
            if (sTempNicname.Length > 0) sTempBindinglistInDesiredOrder = sTempBindinglistInDesiredOrder + "," + sTempNicname;

            sTempNicname = FindNIC(sNonPublicNICnames, "backupnet");
            if (sTempNicname.Length > 0) sTempBindinglistInDesiredOrder = sTempBindinglistInDesiredOrder + "," + sTempNicname;

            sTempNicname = FindNIC(sNonPublicNICnames, "servicenet");
            if (sTempNicname.Length > 0) sTempBindinglistInDesiredOrder = sTempBindinglistInDesiredOrder + "," + sTempNicname;

            sTempNicname = FindNIC(sNonPublicNICnames, "privatenet");
            if (sTempNicname.Length > 0) sTempBindinglistInDesiredOrder = sTempBindinglistInDesiredOrder + "," + sTempNicname;

            sTempNicname = FindNIC(sNonPublicNICnames, "heartbeat");
            if (sTempNicname.Length > 0) sTempBindinglistInDesiredOrder = sTempBindinglistInDesiredOrder + "," + sTempNicname;

            // Removes every space from the result, so a name like "backup net" appears as
            // "backupnet".
            sBindingListInDesiredOrder = sTempBindinglistInDesiredOrder.Replace(" ", "");


            oSearcher = null;

        }

        /// <summary>
        /// Matches case-insensitively by substring. It returns the last comma-separated item that
        /// contains the target, lowered, or "" when none does. For example,
        /// FindNIC("exnet,LocalNet,localnet2", "localnet") walks both matches and returns
        /// "localnet2".
        /// </summary>
        public static string FindNIC(string sNIClist, string sNICtarget)
        {
            sNIClist = sNIClist.ToLower();
            sNICtarget = sNICtarget.ToLower();
            if (sNIClist.Contains(sNICtarget))
            {
                string sReturn = "";
                string[] list = sNIClist.Split(',');

                foreach (string item in list)
                {
                    if (item.Contains(sNICtarget))
                    {
                        sReturn = item;
                    }
                }
                return sReturn;
            }
            else return "";
        }

        /// <summary>
        /// Accepts servers separated by ";" or ",", sets them on the configuration whose MAC
        /// matches exactly, and judges success by reading the list back. The report is stored in
        /// sResultSetDNSservers, not returned.
        /// </summary>
        public void SetDNSservers(string sMAC, string sDNSservers)
        {
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = mc.GetInstances();

            // Stays the report when no configuration has the given MAC.
            String sMessage = "FAIL DNS Servers were NOT updated as requested.";
            String[] sDNSserveraddy = { sDNSservers };

            foreach (ManagementObject mo in moc)
            {
                if (mo["MacAddress"] != null)
                {
                    if (mo["MacAddress"].ToString() == (sMAC))
                    {
                        // found a nic with the desired Mac address to update its DNS servers
                        // retrieve the ManagmentBaseObject reference and set the properties
                        ManagementBaseObject objdns = mo.GetMethodParameters("SetDNSServerSearchOrder");

                        if (objdns != null)
                        {
                            string sPriorDNSservers = "";
                            string sNewDNSservers = "";

                            // Read before the change so the report can show the old list next to
                            // the new one.
                            sPriorDNSservers = GetDNSservers(sMAC);

                            // Normalising ";" to "," also makes the requested text comparable with
                            // GetDNSservers output, which is comma-joined.
                            sDNSservers = sDNSservers.Replace(";", ",");
                            sDNSserveraddy = sDNSservers.Split(',');
                            objdns["DNSServerSearchOrder"] = sDNSserveraddy;

                            // now set them and see if they take
                            mo.InvokeMethod("SetDNSServerSearchOrder", objdns, null);
                            // get new set and see if it actually did what we expect now
                            sNewDNSservers = GetDNSservers(sMAC);

                            if (sDNSservers == sNewDNSservers)
                            {
                                sMessage = "SUCCESS DNS Servers were updated as requested.";
                            }
                            else
                            {
                                sMessage = "FAIL DNS Servers were NOT updated as requested.";
                            }


                            // The report lists the old, requested and current servers before the
                            // verdict, and the last matching configuration decides it.
                            sMessage = "DNS servers WERE " + sPriorDNSservers + sCRLF + "DNS servers requested to CHANGE to " + sDNSservers + sCRLF + "DNS servers NOW " + sNewDNSservers + sCRLF + sMessage;
                        }
                    }
                }
            }

            sResultSetDNSservers = sMessage;
        }

        /// <summary>
        /// Joins the matching configuration's DNSServerSearchOrder with commas and drops the
        /// trailing comma, so ["A","B"] becomes "A,B," and then "A,B". It returns the fallback text
        /// when no MAC matches or the list is null.
        /// </summary>
        public static string GetDNSservers(string sMAC)
        {
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = mc.GetInstances();
            String sReturn = "Could not get DNS Server Value";

            foreach (ManagementObject mo in moc)
            {
                if (mo["MacAddress"] != null)
                {
                    if (mo["MacAddress"].ToString() == (sMAC))
                    {
                        // found a nic with the desired Mac address, read its DNS servers
                        ManagementBaseObject objdns = mo.GetMethodParameters("SetDNSServerSearchOrder");

                        if (objdns != null)
                        {
                            String myString = "";
                            if (mo["DNSServerSearchOrder"] != null)
                            {
                                string[] str = (string[])mo["DNSServerSearchOrder"];
                                for (int i = 0; i < str.Length; i++)
                                {
                                    myString = myString + str[i] + ",";
                                }
                                sReturn = myString.Substring(0, myString.Length - 1);
                            }
                        }
                    }
                }
            }
            mc = null;
            moc = null;

            return sReturn;
        }


        /// <summary>
        /// Returns the boolean as "True" or "False", matching Boolean.ToString, which is what
        /// SetDNSregistration compares against. It returns the fallback text when no configuration
        /// with that MAC reports a value.
        /// </summary>
        public static string GetValueFullDNSRegistrationEnabled(string sMAC)
        {
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = mc.GetInstances();
            String sReturn = "Could not get FullDNSRegistrationEnabled Value";

            foreach (ManagementObject mo in moc)
            {
                if ((mo["MacAddress"] != null) && (mo["FullDNSRegistrationEnabled"] != null))
                {
                    if (mo["MacAddress"].ToString() == (sMAC))
                    {
                        sReturn = mo["FullDNSRegistrationEnabled"].ToString();

                    }
                }
            }
            mc = null;
            moc = null;

            return sReturn;
        }

        /// <summary>
        /// sNICs is a comma list of connection names. An adapter counts when FindNIC finds its
        /// lowered name inside the list, so the name "localnet" also matches a listed "localnet2".
        /// </summary>
        public void DisableNetBios(String sNICs)
        {
            String sMessage = "FAIL NetBios was NOT disabled on requested on " + sNICs;
            string sResults = "";
            string sTemp = "";

            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = mc.GetInstances();

            ConnectionOptions oConn = new ConnectionOptions();

            ManagementScope oMs = new ManagementScope("\\\\localhost\\root\\cimv2", oConn);
            oMs.Connect();

            foreach (ManagementObject mo in moc)
            {
                if (mo["MacAddress"] != null)
                {

                    SelectQuery seQuery = new SelectQuery("Select * from Win32_NetworkAdapter Where MacAddress='" + mo["MacAddress"] + "'");
                    ManagementObjectSearcher seSearcher = new ManagementObjectSearcher(oMs, seQuery);

                    ManagementObjectCollection seCollection = seSearcher.Get();

                    foreach (ManagementObject seMO in seCollection)
                    {
                        sTemp = System.Convert.ToString(seMO["NetConnectionID"]);
                        sTemp = sTemp.ToLower();
                        // All three conditions are needed: the adapter needs a name, a NetBIOS
                        // option reported by WMI, and a place in the requested list.
                        if ((sTemp.Length > 0) && (mo["TcpipNetbiosOptions"] != null) && (FindNIC(sNICs, sTemp).Length > 0))
                        {
                            // The NetBT per-interface key is named from the configuration's
                            // SettingID, which ties the registry write to this adapter.
                            string SubKeyName = "SYSTEM\\CurrentControlSet\\Services\\NetBT\\Parameters\\Interfaces\\Tcpip_" + mo["SettingID"].ToString();

                            RegistryKey rk = Registry.LocalMachine.OpenSubKey(SubKeyName, true);

                            // 2 = disable 0 = default
                            rk.SetValue("netbiosoptions", 2);

                            // The value is read back from the same open key to confirm the write;
                            // every matched adapter adds one SUCCESS or FAIL line.
                            String sValue = rk.GetValue("netbiosoptions").ToString();
                            if (sValue == "2")
                            {
                                sResults = sResults + "SUCCESS NetBios was disabled on requested NIC: " + sTemp + sCRLF;
                            }
                            else
                            {
                                sResults = sResults + "FAIL NetBios was NOT disabled on requested NIC: " + sTemp + sCRLF;
                            }
                            rk.Close();
                        }
                    }
                }
            }
            // The initial FAIL message remains only when no adapter matched at all.
            if (sResults.Length > 0) sMessage = sResults;
            sResultDisableNetBios = sMessage;

        }

        /// <summary>
        /// Writes the machine-wide SearchList under the Tcpip Parameters key, not a per-adapter
        /// value. The adapter loop only requires some adapter with a non-null
        /// DNSDomainSuffixSearchOrder, and it writes once per such adapter until a readback
        /// matches.
        /// </summary>
        public void SetDNSsearchOrder(String sDNSsuffix)
        {
            String sMessage = "FAIL DNS Search Order was not set to " + sDNSsuffix;

            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = mc.GetInstances();

            ConnectionOptions oConn = new ConnectionOptions();

            ManagementScope oMs = new ManagementScope("\\\\localhost\\root\\cimv2", oConn);
            oMs.Connect();

            foreach (ManagementObject mo in moc)
            { if (mo["DNSDomainSuffixSearchOrder"] != null)
                {
                    string SubKeyName = "SYSTEM\\CurrentControlSet\\Services\\Tcpip\\Parameters";
                    RegistryKey rk = Registry.LocalMachine.OpenSubKey(SubKeyName, true);
                    // The original list is kept for the report before it is overwritten.
                    String sOriginalDNSsearList = rk.GetValue("SearchList").ToString();
                    rk.SetValue("SearchList", sDNSsuffix);
                    String sValue = rk.GetValue("SearchList").ToString();
                    if (sValue == sDNSsuffix)
                    {
                        sMessage = "DNS Search Order WAS: " + sOriginalDNSsearList + sCRLF + "DNS Search Order NOW SET TO: " + sValue + sCRLF + "SUCCESS DNS Search Order was updated as requested.";
                        rk.Close();
                        // Stops after the first confirmed write; on a mismatch the next qualifying
                        // adapter tries the same write again.
                        break;
                    }
                    else
                    {
                        sMessage = "FAIL DNS Search Order was attempted to be set to " + sDNSsuffix + sCRLF + "current DNS Search Order is " + sValue;
                        rk.Close();
                    }
                }
            }
            sResultSetDNSsearchOrder = sMessage;
        }

        /// <summary>
        /// sMAC may hold several MACs because matching tests whether sMAC contains each adapter's
        /// MAC. Every matched adapter gets SetDynamicDNSRegistration and one report line, and
        /// sWarningBlurb is always appended to the stored result.
        /// </summary>
        public void SetDNSregistration(String sMAC, Boolean booDNSregistrationValues, String sWarningBlurb)
        {
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = mc.GetInstances();
            string sMessage = "";

            foreach (ManagementObject mo in moc)
            {
                if ((mo["MacAddress"] != null) && (sMAC.Contains(mo["MacAddress"].ToString())))
                {
                    ManagementBaseObject inParams = null;
                    ManagementBaseObject outParams = null;

                    // Obtain in-parameters for the method
                    inParams = mo.GetMethodParameters("SetDynamicDNSRegistration");

                    // Add the input parameters.
                    inParams["FullDNSRegistrationEnabled"] = booDNSregistrationValues;

                    // Execute the method and obtain the return values.
                    outParams = mo.InvokeMethod("SetDynamicDNSRegistration", inParams, null);


                    // Confirms by re-querying WMI and comparing against "True" or "False";
                    // outParams is not examined.
                    if (GetValueFullDNSRegistrationEnabled(mo["MacAddress"].ToString()) == (booDNSregistrationValues.ToString()))
                    {
                        sMessage = sMessage + "Success set RegDNS to " + booDNSregistrationValues.ToString() + " on NIC " + mo["MacAddress"] + sCRLF;
                    }
                    else
                    {
                        sMessage = sMessage + sCRLF + "Fail was not able to  set RegDNS to " + booDNSregistrationValues.ToString() + " on NIC " + mo["MacAddress"] + sCRLF;
                    }
                }

            }
            // An empty report means no adapter matched the MAC text.
            if (sMessage.Length == 0)
            {
                sMessage = "Fail could not set Reg DNS to " + booDNSregistrationValues.ToString();
            }
            sResultSetDNSregistration = sMessage + sWarningBlurb;
        }

    }
}
