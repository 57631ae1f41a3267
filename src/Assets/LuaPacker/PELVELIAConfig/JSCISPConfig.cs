/*
 * Plain serializable record with no behavior: a server address, two int arrays, one float array,
 * eight float values and one content string.
 */
using System;

[Serializable]
public class JSCISPConfig
{
  public string serverAddress;
  public int[] gemnumlist;
  public int[] giftnumlist;
  public float[] gemmoneylist;
  public float firstpay;
  public float payleveltime;
  public float payopentreasure;
  public float characterpack;
  public float resourcepack;
  public float skillpack;
  public float salepack;
  public float revive;
  public string characterpackcontent;
}
