/*
 * Builds a scrolling level from terrain prefabs placed one leveldistance apart along x, keeping a
 * ring of twelve live segments. A Load method fills the ring and, in the random modes, pools of
 * hidden spare segments. A Generate method then retires the front segment and appends a recycled
 * or pooled one further ahead with its children switched off. Update switches those children back
 * on one per call until IsGenerateFinished reports true.
 */
using UnityEngine;
using System.Collections.Generic;


public class ObjectGenerator
{

    /// <summary>
    /// Number of segments kept live at once; the ring spans generatecount * leveldistance along x.
    /// </summary>
    private const int generatecount = 12;	//这个数字是计算相应数量物体的数字.长度满足不前端孔和后端空洞的情况下的速度变化

    /// <summary>
    /// Live ring, front first; every Generate method retires index 0 and appends the new segment at
    /// the end.
    /// </summary>
    private List<GameObject> objectlist = new List<GameObject>();
    private GameObject startobject;
    private GameObject newobject;
    public string prefix = "Levels/Terrains/";
    public GameObject parent;
    public float zpos = 10.0f;
    /// <summary>
    /// Next child of newobject that Update will activate.
    /// </summary>
    private int curindex;
    /// <summary>
    /// Shifting the front segment by this amount puts it just past the last one: with segments at
    /// 1d to 12d, the one at 1d moves to 13d.
    /// </summary>
    private Vector3 generatedelta = new Vector3(generatecount * LevelManager.leveldistance, 0, 0);

    /// <summary>
    /// Hidden spare segments from LoadRandomData, waiting for GenerateRandomObject.
    /// </summary>
    private List<GameObject> gopool = new List<GameObject>();
    
    /// <summary>
    /// Normal-difficulty bank for the ladder mode.
    /// </summary>
    private List<GameObject> gopool2 = new List<GameObject>();
    
    /// <summary>
    /// Hard-difficulty bank for the ladder mode.
    /// </summary>
    private List<GameObject> gopool3 = new List<GameObject>();

    public ObjectGenerator()
    {

    }

    public void LoadData(string startobjectname, string[] objectnamelist)
    {
        // An empty start name skips the start piece, which otherwise sits at x = 0, before the
        // first segment at leveldistance.
        if (startobjectname.Length > 0) {
            startobject = GameObject.Instantiate(AssetManager.instance.LoadAsset(prefix + startobjectname));
            GameObject_Hierarchy.ChangeParent(startobject, parent, false);
            startobject.transform.position = new Vector3(0, 0, zpos);
        }
        
        int len = objectnamelist.Length;
        for (int i = 0; i < generatecount; i++) {
            
            // Names are reused in a cycle: with 5 names, segment i uses name i % 5, so the sixth
            // segment reuses the first. An empty name list makes the modulo throw.
            GameObject newobject = GameObject.Instantiate(AssetManager.instance.LoadAsset(prefix + objectnamelist[i % len]));
            if (newobject == null) {
                Debug.Log("Fail To Load: " + prefix + objectnamelist[i % len]);
            }
            GameObject_Hierarchy.ChangeParent(newobject, parent, false);
            objectlist.Add(newobject);
            newobject.transform.position = new Vector3((i + 1) * LevelManager.leveldistance, 0, zpos);
        }
    }

    public void LoadRandomData(string startobjectname, string[] objectnamelist)
    {
        if (startobjectname.Length > 0) {
            startobject = GameObject.Instantiate(AssetManager.instance.LoadAsset(prefix + startobjectname));
            GameObject_Hierarchy.ChangeParent(startobject, parent, false);
            startobject.transform.position = new Vector3(0, 0, zpos);
        }

        int len = objectnamelist.Length;
        for (int i = 0; i < len; i++) {
            GameObject newobject = GameObject.Instantiate(AssetManager.instance.LoadAsset(prefix + objectnamelist[i % len]));
            if (newobject == null) {
                Debug.Log("Fail To Load: " + prefix + objectnamelist[i % len]);
            }
            GameObject_Hierarchy.ChangeParent(newobject, parent, false);
            // Only the first twelve names join the ring. The rest go to the pool with their
            // children switched off, so they show nothing until Update enables them again.
            if (i >= generatecount) {	//大于12的关卡表创建到后面去
                foreach (Transform tf in newobject.transform) {
                    tf.gameObject.SetActive(false);
                }
                gopool.Add(newobject);
            } else {
                
                objectlist.Add(newobject);
                newobject.transform.position = new Vector3((i + 1) * LevelManager.leveldistance, 0, zpos);
            }
        }
    }

    /// <summary>
    /// Expects at least 36 names: 0 to 11 start the ring, 12 to 23 fill the normal bank and 24 to
    /// 35 fill the hard bank.
    /// </summary>
    public void LoadLadderRandomData(string startobjectname, string[] objectnamelist)
    {
        if (startobjectname.Length > 0) {
            startobject = GameObject.Instantiate(AssetManager.instance.LoadAsset(prefix + startobjectname));
            GameObject_Hierarchy.ChangeParent(startobject, parent, false);
            startobject.transform.position = new Vector3(0, 0, zpos);
        }

        int len = objectnamelist.Length;
        
        for (int i = 0; i < generatecount; i++) {
            
            GameObject newobject = GameObject.Instantiate(AssetManager.instance.LoadAsset(prefix + objectnamelist[i % generatecount]));
            if (newobject == null) {
                Debug.Log("Fail To Load: " + prefix + objectnamelist[i % len]);
            }
            GameObject_Hierarchy.ChangeParent(newobject, parent, false);
            objectlist.Add(newobject);
            newobject.transform.position = new Vector3((i + 1) * LevelManager.leveldistance, 0, zpos);
        }
        
        for (int i = generatecount; i < 24; i++) {
            // For i from 12 to 23 this equals i; the hard bank's formula below likewise yields 24
            // to 35.
            int index = i % generatecount + generatecount;
            GameObject newobject1 = GameObject.Instantiate(AssetManager.instance.LoadAsset(prefix + objectnamelist[index]));
            if (newobject1 == null) {
                Debug.Log("Fail To Load: " + prefix + objectnamelist[i % len]);
            }
            GameObject_Hierarchy.ChangeParent(newobject1, parent, false);
            foreach (Transform tf in newobject1.transform) {
                tf.gameObject.SetActive(false);
            }
            gopool2.Add(newobject1);
        }
        
        for (int i = 24; i < 36; i++) {
            int index = i % generatecount + 24;
            GameObject newobject2 = GameObject.Instantiate(AssetManager.instance.LoadAsset(prefix + objectnamelist[index]));
            if (newobject2 == null) {
                Debug.Log("Fail To Load: " + prefix + objectnamelist[i % len]);
            }
            GameObject_Hierarchy.ChangeParent(newobject2, parent, false);
            foreach (Transform tf in newobject2.transform) {
                tf.gameObject.SetActive(false);
            }
            gopool3.Add(newobject2);
        }
        
    }
    
    /// <summary>
    /// Difficulty 0 swaps in a segment from the normal bank and 1 from the hard bank; -1 or any
    /// other value changes nothing. The retired front segment joins the bank before the pick, so
    /// index can select it and must be below the bank's count after that append. The new segment is
    /// placed at curstep * leveldistance.
    /// </summary>
    public void GenerateLadderRandomObject(int difficulty, int index, int curstep, float z)
    {
        if (difficulty == -1) {
            
            
        } else if (difficulty == 0) {
        	Debug.Log("Difficulty is normal!!!");
            gopool2.Add(objectlist[0]);
            objectlist.RemoveAt(0);
            newobject = gopool2[index];
            foreach (Transform tf in newobject.transform) {
                tf.gameObject.SetActive(false);
            }
            newobject.transform.position = new Vector3(curstep * LevelManager.leveldistance, 0, z);
            curindex = 0;
            gopool2.Remove(newobject);
            objectlist.Add(newobject);
        } else if (difficulty == 1) {
        	Debug.Log("Difficulty is hard!!!");
            gopool3.Add(objectlist[0]);
            objectlist.RemoveAt(0);
            newobject = gopool3[index];
            foreach (Transform tf in newobject.transform) {
                tf.gameObject.SetActive(false);
            }
            newobject.transform.position = new Vector3(curstep * LevelManager.leveldistance, 0, z);
            curindex = 0;
            gopool3.Remove(newobject);
            objectlist.Add(newobject);
        }
        
    }

    /// <summary>
    /// The end piece is not added to objectlist, so EndGame does not destroy it.
    /// </summary>
    public void LoadEndObject(string endobjectname, float xpos)
    {
        GameObject newobject = GameObject.Instantiate(AssetManager.instance.LoadAsset(prefix + endobjectname));
        GameObject_Hierarchy.ChangeParent(newobject, parent, false);
        newobject.transform.position = new Vector3(xpos, 0, zpos);
    }

    /// <summary>
    /// Destroys the ring segments and the start piece; pool entries are left as they are.
    /// </summary>
    public void EndGame()
    {
        foreach (GameObject go in objectlist) {
            GameObject.Destroy(go);
        }
        objectlist.Clear();
        GameObject.Destroy(startobject);
    }

    /// <summary>
    /// Recycles without loading: the front segment's children are hidden, the segment is shifted by
    /// generatedelta and appended, and Update reveals it again.
    /// </summary>
    public void GenerateObject()
    {
        newobject = objectlist[0];
        objectlist.RemoveAt(0);

        foreach (Transform tf in newobject.transform) {
            tf.gameObject.SetActive(false);
        }
        newobject.transform.position += generatedelta;
        curindex = 0;
        objectlist.Add(newobject);
    }

    /// <summary>
    /// Places the picked segment half a ring ahead of curstep: curstep 20 with twelve segments
    /// gives x = 26 * leveldistance.
    /// </summary>
    public void GenerateRandomObject(int index, int curstep, float z)
    {
        gopool.Add(objectlist[0]);
        objectlist.RemoveAt(0);
        //从池子里取出任意一个随机对象			
        newobject = gopool[index];
        foreach (Transform tf in newobject.transform) {
            tf.gameObject.SetActive(false);
        }
        newobject.transform.position = new Vector3((curstep + generatecount / 2) * LevelManager.leveldistance, 0, z);
        curindex = 0;
        gopool.Remove(newobject);
        objectlist.Add(newobject);
    }

    /// <summary>
    /// Re-enables one child of the current segment per call, spreading the cost over frames, and
    /// clears newobject once curindex reaches the child count. Calling Generate again before that
    /// resets curindex, and the previous segment's unvisited children stay hidden.
    /// </summary>
    public void Update()
    {
        if (newobject == null) return;

        if (curindex == newobject.transform.childCount) {
            newobject = null;
            return;
        }

        GameObject obj = newobject.transform.GetChild(curindex).gameObject;
        obj.SetActive(true);
        if (obj.collider != null) obj.collider.enabled = true;
        
        // Each MovementObject inside the child is reactivated, moved back to its origin position
        // and has its collider re-enabled, so moving objects restart where they were placed.
        GameObjectVisitor.VisitChildren(obj, (go) =>
        {
            MovementObject movement = go.GetComponent<MovementObject>();
            if (movement != null) {
                movement.gameObject.SetActive(true);                            //不开启AI无法移动
                movement.gameObject.transform.localPosition = movement.GetOriginPos();			//修正坐标
                if (movement.gameObject.collider != null) {
                    movement.gameObject.collider.enabled = true;
                }
            }
        }, 0);//伪渐进式加载

        curindex++;
    }

    /// <summary>
    /// True when no segment is waiting to be revealed, including before the first Generate call.
    /// </summary>
    public bool IsGenerateFinished()
    {
        return newobject == null;
    }



}
