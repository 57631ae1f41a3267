/*
 * Plain data record holding an id, content text, side, image, style and name.
 */
using UnityEngine;

public class PELVELIAStoryConent {

	public int id;
	public string content;
	public int side;
	public string image;
	public int style;
	public string name;
}
