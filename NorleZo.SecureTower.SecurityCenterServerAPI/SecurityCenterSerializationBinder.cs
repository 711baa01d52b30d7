using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
  /// <summary>
  /// Security Center serialization binder that maps OperationBase list from older Secure Tower versions to new ones
  /// </summary>
  public class SecurityCenterSerializationBinder : SerializationBinder
  {
    public override Type BindToType(string assemblyName, string typeName)
    {
      // A serialized generic list of OperationBase binds to the current List<OperationBase>
      // whatever assembly it records. Other names are resolved by type name alone, ignoring
      // assemblyName.
      if(typeName.Contains("System.Collections.Generic.List`1[[NorleZo.SecureTower.SecurityCenterServerAPI.OperationBase"))
        return typeof(List<OperationBase>);
      
      return Type.GetType(typeName);
    }
  }
}
