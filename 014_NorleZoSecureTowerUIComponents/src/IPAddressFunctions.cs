namespace NorleZo.SecureTower.UIComponents
{
    public static class IPAddressFunctions
    {
        /// <summary>
        /// Splits an IPv4 address into its four parts, first part first, as the search server
        /// stores them in the fields ..._ip0 to ..._ip3. A part that is empty, "*", "-1" or not a
        /// number gives -1, which stands for any value: "192.168.-1.-1" gives 192, 168, -1, -1.
        /// </summary>
        public static int[] ParseIPAddress(string ipAddress)
        {
            var parts = new[] { -1, -1, -1, -1 };
            string[] texts = ipAddress.Split('.');
            for (int i = 0; i < parts.Length && i < texts.Length; i++)
            {
                int part;
                if (int.TryParse(texts[i].Trim(), out part) && part >= 0 && part <= 255)
                    parts[i] = part;
            }
            return parts;
        }
    }
}
