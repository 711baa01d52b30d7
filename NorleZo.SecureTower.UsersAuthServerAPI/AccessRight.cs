using System;

namespace NorleZo.SecureTower.UsersAuthServerAPI
{
    [Serializable]
    public class AccessRight
    {
        /// <summary>
        /// Holds a right's ID and name; both are set only here and never change afterwards.
        /// </summary>
        public AccessRight(int id, string name)
        {
            ID = id;
            Name = name;
        }

        public int ID {get;private set;}
        public string Name {get;private set;}
    }
}
