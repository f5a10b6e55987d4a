namespace Minonex.CP.ispadmin.sites
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Class encapsulates the serviceID, and componentID
    /// Flipping back and forth between component_id and
    /// service_id is expensive. So hide them back.
    /// This object serializer string.
    /// </summary>
    [Serializable()]
    class ComponentIdentifierBundle
    {
        static public string Serialize(ComponentIdentifierBundle bundle)
        {
            return bundle.serviceID.ToString(CultureInfo.InvariantCulture) + "," +
                bundle.componentID.ToString(CultureInfo.InvariantCulture);
        }

        static public ComponentIdentifierBundle Deserialize(string rawdata)
        {
            if (rawdata == null)
                throw new ArgumentNullException("rawdata");
            string[] parts = rawdata.Split(',');
            if (parts.Length != 2)
                throw new FormatException();
            ComponentIdentifierBundle bundle = new ComponentIdentifierBundle();
            bundle.serviceID = Int32.Parse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture);
            bundle.componentID = Int32.Parse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture);
            return bundle;
        }

        public int serviceID;
        public int componentID;
    }
}
