/*
 * Defines the shared types for a w3svc web hosting plugin. Two component descriptor classes set a
 * fixed identity and capability flags. Serializable records hold site settings, SSL certificate
 * details, subdomains, host headers, MIME types, parked domains and custom errors. Attributed
 * interfaces declare configuration properties with their defaults, who may change each one and
 * which quota it counts against. Host header, MIME type and custom error records convert to and
 * from compact delimited strings, and their parsing constructors index fixed positions. The
 * configuration interfaces share the WebHosting quota group and Instance quota constants declared
 * below.
 */
using System;
using System.Collections;

using LanmeFen.Backend ;
using LanmeFen.WVH ;
using Minonex.WVH ;
using Minonex.WVH.ServicePlugin ;


namespace Minonex.Services.w3svc {

public class W3svcServiceComponentInstanceData : ServiceComponentInstanceData {

    /// <summary>
    /// Sets the inherited identity and flags in the constructor, so every instance reports name
    /// "w3svc" and version "5.0" as startable and configurable.
    /// </summary>
    public W3svcServiceComponentInstanceData() {
        Name = "w3svc" ;
        Version = "5.0" ;
        IsStartable = true ;
        IsConfigurable = true ;
    }

}

public class W3svcVirtualServiceComponentData : VirtualServiceComponentData {

    /// <summary>
    /// Uses the same identity as the instance data and additionally marks the component as remotely
    /// manageable.
    /// </summary>
    public W3svcVirtualServiceComponentData() {
        Name = "w3svc" ;
        Version = "5.0" ;
        IsStartable = true ;
        IsConfigurable = true ;
        IsRemotelyManagable = true ;
    }

}


[Serializable]
public class W3svcMetaProperties {

    /// <summary>
    /// These field defaults are independent of the Default attributes on W3SvcConfig and differ for
    /// several settings, e.g. MaxSubDomains is 1 here but 10 there, and IISPermExec is 1 here but 0
    /// there.
    /// </summary>
    public bool EnableDotNet = false;
    public bool SSI = true;
    public bool SSL = true;
    public bool DefaultSSL = false;
    public bool ThirdyPartySSLCertificateInstalled = false;

    public bool SiteLogs = true;
    public bool HostHeaders = true;

    /// <summary>
    /// Max Subdomains allowed
    /// </summary>
    public int MaxSubDomains = 1;

    public bool ChangeLogFormat = false ;
    public string LogType = "W3C Extended Log File Format" ;

    public int MaxConnections = -1;
    public int Timeout = 900;
    public int Hits = 1;
    public bool ReverseDNS = false;

    public bool EnableBWQuota = true;
    public int BandwidthQuota = 1024 ;
    public bool IISPermRead = true;
    public bool IISPermWrite = false;
    public bool IISPermDirectoryBrowsing = false;
    public int IISPermExec = 1; // 0: None; 1: Script; 2: Execute(Script + EXE)
    public int IISApplProtection = 0; //0: Low; 1: Medium; 2: High
	
    /// <summary>
    /// String output comes from MinonexFormatter.Serialize applied to the whole object rather than
    /// from a hand-built format.
    /// </summary>
    public override String ToString() {
        return MinonexFormatter.Serialize(this);
    }
}

public class QuotaGroupID {
    /// <summary>
    /// Used as the QuotaGroup argument on W3SvcConfig, W3SvcSCConfig and W3SvcSCIConfig.
    /// </summary>
    public const String WebHosting = "A053B184-325C-4f0b-9F45-0A3E095667CE" ;
}

/**
 * Provides the list of quota items and their GUIDs as required by WVH.
 */
public class GUIDs {
    /// <summary>
    /// Instance is passed to InstanceQuota on the same interfaces, and NumSubDomains links the
    /// MaxSubDomains property to its quota item.
    /// </summary>
    public const String Instance = "8514373B-846E-4469-9808-8A4E913B1181";
    public const String NumSubDomains = "E06C0486-DB98-466b-BF30-5F1BF5184CBB";
}

[Serializable]
public class W3SVCSSLCertificate {
    public String CountryCode ;
    public String State ;
    public String City ;
    public String Company ;
    public String Organization ;
    public String CommonName ;
    public String Email ;
    public String Issuer ;
    public String ValidFrom ;
    public String ValidTill ;
    public byte[] KeyId ;
    public bool RequiresSSL ;
}

[Serializable]
public class SubDomainInfo {
    public String MetaIndex ;
    public String Name;
    public String HomeDir;

    /// <summary>
    /// MetaIndex is not copied, so the table holds only the Name and HomeDir keys.
    /// </summary>
    public Hashtable ToHashtable() {
        Hashtable ht = new Hashtable();
        ht.Add("Name", Name);
        ht.Add("HomeDir", HomeDir);
        return ht;
    }
}

[Serializable]
public class HostHeaderInfo
{
    public String Name ;
    public String Port;
    public String IP ;

    public HostHeaderInfo() {}

    public HostHeaderInfo(String hhstr) {
        String[] hh = hhstr.Split(new char[] {':'}, 3);
        IP = hh[0];
        Port = hh[1];
        Name = hh[2];
    }

    public override String ToString()
    {
        // Writes the fields in the IP:Port:Name order the string constructor reads, so the two
        // round-trip when IP and Port contain no colon.
        return (String.Format("{0}:{1}:{2}", IP, Port, Name)) ;
    }

    public HostHeaderInfo(Hashtable ht)
    {
        // Expects the IP, Port and Name keys that ToHashtable writes; a missing key yields null
        // and the ToString call throws NullReferenceException.
        IP = ht["IP"].ToString();
        Port = ht["Port"].ToString();
        Name = ht["Name"].ToString();
    }

    public Hashtable ToHashtable()
    {
        Hashtable ht = new Hashtable();
        ht.Add("Name", Name);
        ht.Add("Port", Port);
        ht.Add("IP", IP);
        return ht;
    }
}

[Serializable]
public class MimeTypeInfo
{

    public String Extension ;
    public String Mimetype;

    public MimeTypeInfo() {}

    public MimeTypeInfo(String mtstr) {
        // Splits only at the first comma, so ".htm,text/html" gives Extension ".htm" and Mimetype
        // "text/html"; a string without a comma throws on the second index.
        String[] mt = mtstr.Split(new char[] {','}, 2);
        Extension = mt[0];
        Mimetype = mt[1];
    }

    public override String ToString() {

        return (String.Format("{0},{1}", Extension, Mimetype)) ;
    }

    public Hashtable ToHashtable()
    {
        Hashtable ht = new Hashtable();
        ht.Add("Extension", Extension);
        ht.Add("Mimetype", Mimetype);
        return ht;
    }

}
[Serializable]
public class ErrorClass {
    public String ErrorCode ;
    public String Message;
    public int MessageType;
}

[Serializable]
public enum ErrorMessageType {
        Default,
        FILE,
        URL,
        /// <summary>
        /// File is an alias with the same value as FILE, so either name compares equal; Default is
        /// the zero value that unset fields take.
        /// </summary>
        File = FILE
}

[Serializable]
public class ParkedDomainInfo {
    public String name;
    public String target;
    public int targetIndex;

    public ParkedDomainInfo() {
    }
    public ParkedDomainInfo(String name, String target) {
        this.name = name;
        this.target = target;
    }

    public ParkedDomainInfo(String name, String target, int index) {
        this.name = name;
        this.target = target;
        this.targetIndex=index;
    }
    public override string ToString() {
        // targetIndex is not part of the string form; only name and target are joined with a
        // colon.
        return name + ":" + target;
    }
}

[Serializable]
public class CustomErrorInfo {
    public string Location = "";
    public string m_ErrorCode = null;
    public ErrorMessageType m_MessageType;
    public string m_Path = null;
    public string m_Description = null;

    public CustomErrorInfo() {}

    public CustomErrorInfo(string errorstr) {
        // Splits on every comma, so fields are positional: code, subcode, message type, path and
        // an optional description.
        string[] err = errorstr.Split(new char[] {','});
        // A "*" subcode means the error applies to the whole code, so "404,*,FILE,c:\err.htm"
        // stores "404" while "500,12,URL,/e.asp" stores "500,12".
        if(err[1] == "*") {
            m_ErrorCode = err[0];
        } else {
            m_ErrorCode = err[0] + "," + err[1];
        }
        // Matching is case-insensitive; a type other than FILE, URL or DEFAULT matches no case and
        // leaves m_MessageType at its zero value, Default.
        switch(err[2].ToUpper()) {
            case "FILE":
                m_MessageType = ErrorMessageType.FILE;
                break;
            case "URL":
                m_MessageType = ErrorMessageType.URL;
                break;
            case "DEFAULT":
                m_MessageType = ErrorMessageType.Default;
                break;
        }
        // A string with fewer than four fields throws here, before the description is read.
        m_Path = err[3];
        // A missing fifth field is tolerated: the index exception is caught, the description
        // becomes empty and the raw input is logged.
        try {
            m_Description = err[4];
        }
        catch {
            m_Description = "";
            ActionLog.Info("EXCEPTION: " + errorstr);
        }
}


    public override string ToString() {
        //Convert the combined error code in to the one that we can pass to the parser.
        string errorcode = m_ErrorCode;
        // Splits on ';' as well as ',', so a code stored with either separator can be converted
        // back.
        string[] combinederr = errorcode.Split(new char[] {';', ','});

        string errorToPass;

        // A bare code gets "*" appended, e.g. "404" becomes "404,*", mirroring how the parsing
        // constructor drops that subcode; "500,12" passes through as "500,12".
        if(combinederr.Length == 1) {
            errorToPass = combinederr[0] + "," + "*";
        } else {
            errorToPass = combinederr[0] + "," + combinederr[1];
        }


        string messageType;
        switch(m_MessageType) {
                case ErrorMessageType.FILE:
                    messageType = "FILE";
                    break;
                case ErrorMessageType.URL:
                    messageType = "URL";
                    break;
                case ErrorMessageType.Default:
                    messageType = "DEFAULT";
                    break;
                // Any value outside the three named members throws here rather than emitting an
                // unknown type string.
                default:
                    throw new Exception("Invalid custom error data structure");
        }
        // The description is not written back, so parsing a string with a fifth field and
        // formatting it again drops that field.
        return errorToPass + "," + messageType + "," + m_Path;
    }
}

public class VirtualDirectoryInfo
{
    public String Name ;
    public String HomeDir ;
    public String ParentPath ;

    public VirtualDirectoryInfo() {}

    /// <summary>
    /// Copies Name, HomeDir and ParentPath under keys of the same names, including null values.
    /// </summary>
    public Hashtable ToHashtable() {
        Hashtable ht = new Hashtable();
        ht.Add("Name", Name);
        ht.Add("HomeDir", HomeDir);
        ht.Add("ParentPath", ParentPath);
        return ht;
    }
    
}

/**
 * Service Configuration interface.
 */
[QuotaGroup(QuotaGroupID.WebHosting), InstanceQuota(GUIDs.Instance)]
public interface W3SvcConfig : IPluginConfig {
    /// <summary>
    /// SystemGenerated members such as this one are declared without a Default attribute.
    /// </summary>
    [SystemGenerated]
    String CPUrl { get; set; }

    [Default(false), ParentModifiable]
    bool EnableDotNet {get; set;}

    [Default(true), ParentModifiable]
    bool SSI {get; set;}

    [Default(false), ParentModifiable]
    bool DefaultSSL {get; set;}

    [Default(false), ParentModifiable]
    bool ThirdyPartySSLCertificateInstalled {get; set;}

    [Default(false), ParentModifiable]
    bool SSL {get; set;}

    [Default(true), ParentModifiable]
    bool SiteLogs {get; set;}

    [Default(true), ParentModifiable]
    bool HostHeaders {get; set;}

    [Default(false), ParentModifiable]
    bool UseAsPDH { get; set; }

    /// <summary>
    /// Counts against the NumSubDomains quota item, and its MinLimit attribute names
    /// CurrentSubDomainCount, the system-generated count declared just below.
    /// </summary>
    [Quota(GUIDs.NumSubDomains), ParentModifiable, MinLimit("CurrentSubDomainCount"), Default(10)]
    int MaxSubDomains {get; set;}

    [SystemGenerated]
    int CurrentSubDomainCount {get; set;}

    [SystemGenerated]
    bool IpBased {get; set;}

    [Default(true), ParentModifiable]
    bool ChangeLogFormat {get; set;}

    [Default("W3C Extended Log File Format"), Export, OUModifiable]
    String LogType {get; set;}

    [Default(1000), ParentModifiable]
    int MaxConnections {get; set;}

    [Default(900), OUModifiable]
    int Timeout {get; set;}

    [Default(1), ParentModifiable]
    int Hits {get; set;}

    [Default(true), OUModifiable]
    bool ReverseDNS { get; set; }

    [Default(false), ParentModifiable]
    bool EnableBWQuota {get; set;}

    [Default(1024), ParentModifiable]
    int BandwidthQuota {get; set;}

    [Default(true), OUModifiable]
    bool DocEnableDefault { get; set; }

    [Default("default.htm,default.html,default.asp,index.htm,index.html,index.asp"), Export, OUModifiable]
    String DefaultDocument { get; set; }

    [Default(false), OUModifiable]
    bool DocEnableFooter { get; set; }

    [Default("."), OUModifiable]
    String DocFooterFile { get; set; }

    [Default(""), OUModifiable]
    String DocFooterString { get; set; }

    [Default(true), OUModifiable]
    bool IISPermRead {get; set;}

    [Default(false), OUModifiable]
    bool IISPermWrite {get; set;}

    [Default(false), OUModifiable]
    bool IISPermDirectoryBrowsing {get; set;}

    /// <summary>
    /// Uses the numeric codes listed on W3svcMetaProperties.IISPermExec (0 None, 1 Script, 2
    /// Execute), but defaults to 0 here.
    /// </summary>
    [Default(0), ParentModifiable]
    int IISPermExec {get; set;}

    [Default(1), ParentModifiable]
    int IISApplProtection {get; set;}
}

[QuotaGroup(QuotaGroupID.WebHosting), InstanceQuota(GUIDs.Instance)]
public interface W3SvcSCConfig : IPluginConfig {
    /// <summary>
    /// The same property name and attributes appear again on W3SvcVSCConfig.
    /// </summary>
    [Default(""), ParentModifiable]
    String ParkedDomainList {get; set;}

}

[QuotaGroup(QuotaGroupID.WebHosting), InstanceQuota(GUIDs.Instance)]
public interface W3SvcSCIConfig : IPluginConfig {
    /// <summary>
    /// Default sampling interval is 3; the unit is not stated here.
    /// </summary>
    [Default(3), ParentModifiable]
    int ServerSamplingInterval {get; set;}

    [Default(""), ParentModifiable]
    String componentList {get; set;}
}

/**
 * Virtual Server Configuration Interface.
 */
public interface W3SvcVSCConfig: W3SvcConfig {

    /// <summary>
    /// W3SvcVSCConfig inherits every W3SvcConfig property and adds per-site values, most of them
    /// marked SystemGenerated.
    /// </summary>
    [Default(""), ParentModifiable]
    String ParkedDomainList {get; set;}

    /*
     * Used to identify the virtual server.
     */
    [Export, SystemGenerated]
    int Index {get; set;}

    /*
     * URL linking to the virtual site.
     */
    [SystemGenerated, Export]
    String URL {get; set;}

    /*
     * Real Path to the virtual site.
     */
    [SystemGenerated]
    String HomeDir {get; set;}

    /*
     * Directory path to the IIS logfile of virtual site.
     */
    [SystemGenerated, Export]
    String IISLogDir {get; set;}

    /*
     * Selects the type of httpd logfile to use.
     */
    [Default("W3C Extended Log File Format"), Export, OUModifiable]
    String LogType {get; set;}

    /*
     * Link to the preview page for the site.
     */
    [SystemGenerated, Export]
    String PreviewURL { get; set;}

    [SystemGenerated, Export]
    String SubDomainList { get; set; }

    [SystemGenerated, Export]
    String AnonymousUserName { get; set; }

    /// <summary>
    /// Unlike AnonymousUserName, the password carries no Export attribute.
    /// </summary>
    [SystemGenerated]
    String AnonymousUserPassword {get; set;}

    [SystemGenerated]
    String AppPoolId { get; set; }

    [SystemGenerated]
    String SecureURL { get; set; }

    /// <summary>
    /// SharedSSL and SharedSSLHost carry OUModifiable, while SharedSSLURL and SharedSSLPath are
    /// SystemGenerated.
    /// </summary>
    [Default(false), OUModifiable]
    bool SharedSSL { get; set; }

    [Default(""),SystemGenerated]
    String SharedSSLURL { get; set; }

    [Default(""), SystemGenerated]
    String SharedSSLPath { get; set; }

    [Default(""), OUModifiable]
    String SharedSSLHost { get; set; }
}

/**
 * Virtual Server Configuration Interface for User.
 */
public interface W3SvcVSCUConfig : IPluginConfig {
    /*
     * Link to the site.
     */
    [SystemGenerated, Export]
    String URL {get; set;}

    /// <summary>
    /// This user-level interface repeats only URL, AnonymousUserName and HomeDir, with the same
    /// attributes they have on W3SvcVSCConfig.
    /// </summary>
    [SystemGenerated, Export]
    String AnonymousUserName { get; set; }

    [SystemGenerated]
    String HomeDir {get; set;}
}

} //namespace
