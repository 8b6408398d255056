/*
 * Bag contents saved as JSON: a list of BagInfo entries, each with a UID and three sword names
 * paired with flags, only the first flag starting true.
 */
using System.Collections.Generic;

public class BagData
{
    public List<BagInfo> BagDataList=new List<BagInfo>();
}


public class BagInfo
{
    public int UID;
    public string Sword3_L = "Sword3_L";
    public bool Sword3_L_State = true;
    public string Sword6_L = "Sword6_L";
    public bool Sword6_L_State = false;
    public string Sword7_L = "Sword7_L";
    public bool Sword7_L_State = false;

   
}
