/*
 * Plain data record: an id, message text, level progress, a backup step number, panel and button
 * names, and an arrow direction defaulting to Left.
 */
using UnityEngine;

public class JSCFTUEConfig {

    public enum ArrowDirection{
        None=-1,
		Down = 0,
        Top = 1,
        Right = 2,
        Left = 3,
	}

	public ArrowDirection arrowdirection = ArrowDirection.Left;

	public int id;
	public string msginfo;

	public int levelprogress;
	public int backupstep;

	public string panel;
	public string button;
	public string subbutton;

}
