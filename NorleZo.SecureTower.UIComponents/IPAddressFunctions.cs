namespace NorleZo.SecureTower.UIComponents
{
    public static class IPAddressFunctions
    {
        /// <summary>
        /// Splits an IPv4 address into its four parts in the order of the search server's fields:
        /// element i is the field ..._ip&lt;i&gt;, and ..._ip3 holds the first part of the address.
        /// A part that is empty, "*", "-1" or not a number gives -1, which stands for any value:
        /// "192.168.-1.-1" gives -1, -1, 168, 192.
        /// </summary>
        public static int[] ParseIPAddress(string ipAddress)
        {
            var parts = new[] { -1, -1, -1, -1 };
            string[] texts = ipAddress.Split('.');
            for (int i = 0; i < parts.Length && i < texts.Length; i++)
            {
                int part;
                if (int.TryParse(texts[i].Trim(), out part) && part >= 0 && part <= 255)
                    parts[parts.Length - 1 - i] = part;
            }
            return parts;
        }
    }
}
