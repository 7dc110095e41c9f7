/*
 * Holds one in-app product's data in public fields, filled by a single constructor; the
 * Serializable attribute marks instances for serialization.
 */
using System;
[Serializable]
public class InAppProduct
{
    public int id;
    public string name_id;
    public string name_literal;
    public string desc_literal;
    public string price;
    public string icon;
    public bool permanent;
    /// <summary>
    /// Copies each argument, in order, into its field without checking, so null or empty strings
    /// are stored as given.
    /// </summary>
    public InAppProduct (int i, string nid, string n, string d, string p, string ic, bool per)
    {
        this.id = i;
        this.name_id = nid;
        this.name_literal = n;
        this.desc_literal = d;
        this.price = p;
        this.icon = ic;
        this.permanent = per;
    }
    
}
