using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Schema;
using System.Xml.Serialization;

[Serializable]
[DesignerCategory("code")]
[GeneratedCode("xsd", "2.0.50727.1432")]
[XmlRoot(Namespace = "", IsNullable = false)]
[DebuggerStepThrough]
public class MVCI_CABLE_DESCRIPTION
{
    private string dESCRIPTIONField;

    private string sUPPLIER_NAMEField;

    private DLCTYPE[] dLCTYPEField;

    private CABLE[] cABLEField;

    private string mVCI_PART2_STANDARD_VERSIONField;

    private string fILE_VERSIONField;

    public MVCI_CABLE_DESCRIPTION()
    {
        this.mVCI_PART2_STANDARD_VERSIONField = "2.2.0";
    }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public string DESCRIPTION
    {
        get { return this.dESCRIPTIONField; }
        set { this.dESCRIPTIONField = value; }
    }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public string SUPPLIER_NAME
    {
        get { return this.sUPPLIER_NAMEField; }
        set { this.sUPPLIER_NAMEField = value; }
    }

    [XmlElement("DLCTYPE", Form = XmlSchemaForm.Unqualified)]
    public DLCTYPE[] DLCTYPE
    {
        get { return this.dLCTYPEField; }
        set { this.dLCTYPEField = value; }
    }

    [XmlElement("CABLE", Form = XmlSchemaForm.Unqualified)]
    public CABLE[] CABLE
    {
        get { return this.cABLEField; }
        set { this.cABLEField = value; }
    }

    [XmlAttribute]
    public string MVCI_PART2_STANDARD_VERSION
    {
        get { return this.mVCI_PART2_STANDARD_VERSIONField; }
        set { this.mVCI_PART2_STANDARD_VERSIONField = value; }
    }

    [XmlAttribute]
    public string FILE_VERSION
    {
        get { return this.fILE_VERSIONField; }
        set { this.fILE_VERSIONField = value; }
    }
}

[Serializable]
[DesignerCategory("code")]
[GeneratedCode("xsd", "2.0.50727.1432")]
[DebuggerStepThrough]
[XmlInclude(typeof(MODULETYPE))]
[XmlInclude(typeof(RESOURCE))]
[XmlInclude(typeof(PROTOCOL))]
[XmlInclude(typeof(PINTYPE))]
[XmlInclude(typeof(DLCTYPE))]
[XmlInclude(typeof(IO_CTRL))]
[XmlInclude(typeof(COMPARAM))]
[XmlInclude(typeof(CABLE))]
[XmlInclude(typeof(BUSTYPE))]
public class PDU_OBJECT
{
    private uint idField;

    private string sHORT_NAMEField;

    private string dESCRIPTIONField;

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public uint ID
    {
        get { return this.idField; }
        set { this.idField = value; }
    }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public string SHORT_NAME
    {
        get { return this.sHORT_NAMEField; }
        set { this.sHORT_NAMEField = value; }
    }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public string DESCRIPTION
    {
        get { return this.dESCRIPTIONField; }
        set { this.dESCRIPTIONField = value; }
    }
}

[Serializable]
[DebuggerStepThrough]
[GeneratedCode("xsd", "2.0.50727.1432")]
[DesignerCategory("code")]
public class DLCTYPE : PDU_OBJECT
{
    private string eIDField;

    [XmlAttribute(DataType = "ID")]
    public string EID
    {
        get { return this.eIDField; }
        set { this.eIDField = value; }
    }
}

[Serializable]
[GeneratedCode("xsd", "2.0.50727.1432")]
[DesignerCategory("code")]
[DebuggerStepThrough]
public class CABLE_DESCRIPTION_FILE
{
    private string uRIField;

    [XmlAttribute(DataType = "anyURI")]
    public string URI
    {
        get { return this.uRIField; }
        set { this.uRIField = value; }
    }
}

[Serializable]
[DesignerCategory("code")]
[DebuggerStepThrough]
[GeneratedCode("xsd", "2.0.50727.1432")]
public class MODULE_DESCRIPTION_FILE
{
    private string uRIField;

    [XmlAttribute(DataType = "anyURI")]
    public string URI
    {
        get { return this.uRIField; }
        set { this.uRIField = value; }
    }
}

[Serializable]
[GeneratedCode("xsd", "2.0.50727.1432")]
[DebuggerStepThrough]
[DesignerCategory("code")]
public class LIBRARY_FILE
{
    private string uRIField;

    [XmlAttribute(DataType = "anyURI")]
    public string URI
    {
        get { return this.uRIField; }
        set { this.uRIField = value; }
    }
}

[Serializable]
[GeneratedCode("xsd", "2.0.50727.1432")]
[DebuggerStepThrough]
[DesignerCategory("code")]
public class MVCI_PDU_API
{
    private string sHORT_NAMEField;

    private string dESCRIPTIONField;

    private string sUPPLIER_NAMEField;

    private LIBRARY_FILE lIBRARY_FILEField;

    private MODULE_DESCRIPTION_FILE mODULE_DESCRIPTION_FILEField;

    private CABLE_DESCRIPTION_FILE cABLE_DESCRIPTION_FILEField;

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public string SHORT_NAME
    {
        get { return this.sHORT_NAMEField; }
        set { this.sHORT_NAMEField = value; }
    }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public string DESCRIPTION
    {
        get { return this.dESCRIPTIONField; }
        set { this.dESCRIPTIONField = value; }
    }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public string SUPPLIER_NAME
    {
        get { return this.sUPPLIER_NAMEField; }
        set { this.sUPPLIER_NAMEField = value; }
    }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public LIBRARY_FILE LIBRARY_FILE
    {
        get { return this.lIBRARY_FILEField; }
        set { this.lIBRARY_FILEField = value; }
    }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public MODULE_DESCRIPTION_FILE MODULE_DESCRIPTION_FILE
    {
        get { return this.mODULE_DESCRIPTION_FILEField; }
        set { this.mODULE_DESCRIPTION_FILEField = value; }
    }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public CABLE_DESCRIPTION_FILE CABLE_DESCRIPTION_FILE
    {
        get { return this.cABLE_DESCRIPTION_FILEField; }
        set { this.cABLE_DESCRIPTION_FILEField = value; }
    }
}

[Serializable]
[DesignerCategory("code")]
[DebuggerStepThrough]
[GeneratedCode("xsd", "2.0.50727.1432")]
public class ERROR_CODE
{
    private uint idField;

    private string sHORT_NAMEField;

    private string dESCRIPTIONField;

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public uint ID
    {
        get { return this.idField; }
        set { this.idField = value; }
    }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public string SHORT_NAME
    {
        get { return this.sHORT_NAMEField; }
        set { this.sHORT_NAMEField = value; }
    }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public string DESCRIPTION
    {
        get { return this.dESCRIPTIONField; }
        set { this.dESCRIPTIONField = value; }
    }
}

[Serializable]
[DesignerCategory("code")]
[GeneratedCode("xsd", "2.0.50727.1432")]
[XmlRoot(Namespace = "", IsNullable = false)]
[DebuggerStepThrough]
public class MVCI_PDU_API_ROOT
{
    private MVCI_PDU_API[] mVCI_PDU_APIField;

    private string mVCI_PART2_STANDARD_VERSIONField;

    public MVCI_PDU_API_ROOT()
    {
        this.mVCI_PART2_STANDARD_VERSIONField = "2.2.0";
    }

    [XmlElement("MVCI_PDU_API", Form = XmlSchemaForm.Unqualified)]
    public MVCI_PDU_API[] MVCI_PDU_API
    {
        get { return this.mVCI_PDU_APIField; }
        set { this.mVCI_PDU_APIField = value; }
    }

    [XmlAttribute]
    public string MVCI_PART2_STANDARD_VERSION
    {
        get { return this.mVCI_PART2_STANDARD_VERSIONField; }
        set { this.mVCI_PART2_STANDARD_VERSIONField = value; }
    }
}

public class MODULETYPE : PDU_OBJECT { }

public class RESOURCE : PDU_OBJECT { }

public class PROTOCOL : PDU_OBJECT { }

public class PINTYPE : PDU_OBJECT { }

public class IO_CTRL : PDU_OBJECT { }

public class COMPARAM : PDU_OBJECT { }

public class CABLE : PDU_OBJECT { }

public class BUSTYPE : PDU_OBJECT { }
