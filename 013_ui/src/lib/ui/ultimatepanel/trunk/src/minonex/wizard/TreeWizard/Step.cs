namespace LanmeFen.UI.TreeWizard 
{

using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Runtime.Serialization;

[Serializable]
public class Step: ISerializable 
{
  internal String       id; // node name of this step
  internal Type         type;  // class type of this step
  internal bool         isPage;
  internal bool         isLoaded; // true if instance contains something
  internal Hashtable    data;   // step specific data
  internal Object       instance;
  internal Hashtable	initData;
  internal bool			enabled;

  public Step() {}
  
  public String GetRelativeId()
  {
    int pos = id.LastIndexOf(".");
    if (pos >= 0) {
      return id.Substring(pos + 1);
    }
    else {
      return id;
    }
  }

  public bool IsEnabled()
  {
	  return enabled;
  }

  public void Enable()
  {
	  enabled = true;
  }

  public void Disable()
  {
	  enabled = false;
  }

  public Hashtable GetData()
  {
	  return data;
  }

  // Serialization constructor
  public Step(SerializationInfo info, StreamingContext context)
  {
	id = (String)info.GetValue("id", typeof(String));
	type = (Type)info.GetValue("type", typeof(Type));
	isPage = (bool)info.GetValue("isPage", typeof(bool));
	data = (Hashtable)info.GetValue("data", typeof(Hashtable));
    initData = (Hashtable)info.GetValue("initData", typeof(Hashtable));
	enabled = (bool)info.GetValue("enabled", typeof(bool));
	instance = null;
	isLoaded = false;
  }

  //  Serialize custom fields here
  //  useful when certain fields do not support serialization, 
  //  like the instance field
  // 
  public void GetObjectData(SerializationInfo info, StreamingContext context)
  {
    info.AddValue("id", id);
    info.AddValue("type", type);
    info.AddValue("isPage", isPage);
    info.AddValue("data", data);
	info.AddValue("initData", initData);
    info.AddValue("enabled", enabled);
  }
} //Step
}
