/*
 * Turns a tap on a zone into a chained animation of the avatar along map roads, and plays the
 * reveal of newly unlocked roads and zones. A tap runs MapAStar over unlocked zones, matches each
 * hop to a MapPath, links their Bezier animators and plays the first. PlayPathEnd counts finished
 * segments and accepts taps again once all are done. Reveals consume newNodePair one entry at a
 * time: a camera tween, a particle run along a cloned road, then a build effect for a new zone or
 * just the road appearing.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

class BigMapControl : MonoBehaviour
{
    /// <summary>
    /// Zone the avatar stands on; set only through SetNowNode and used as the start of every
    /// search.
    /// </summary>
    private Node nowNode;
    /// <summary>
    /// Chosen by ShowBuild and read again by deleteAllShowObject after its delays, so it must not
    /// change while a reveal is running.
    /// </summary>
    private int newNodeID;
    public static BigMapControl instance;
    public List<Node> allNodes = new List<Node>();
    public List<MapPath> allPaths = new List<MapPath>();
    public float speed = 0.01f;
    public GameObject moveObject;
    public Camera mainCamera;

    /// <summary>
    /// Segments in the current trip and segments already finished; PlayPathEnd compares the two to
    /// decide when the trip is over.
    /// </summary>
    public int allMoveCount;
    public int nowMoveCount;

    /// <summary>
    /// True from PlayMove until the last segment ends; taps are ignored meanwhile so a new chain
    /// cannot overwrite the links of one still playing.
    /// </summary>
    bool isMoving;

    void Awake()
    {
        instance = this;
        allMoveCount = 0;
        nowMoveCount = 0;
        isMoving = false;
    }

    public void OnTouchMouseDown(Node targetNode)
    {
        if (isMoving)
        {
            return;
        }
        List<Node> walkPath = MapAStar.SearchWalkableNode(GetNowNode(), targetNode, EOA4Application.instance.m_GameDataSystem.enableNodeID);
        List<MapPath> WalkPath = new List<MapPath>();

        // Fewer than two nodes means no route (the search returns an empty list) or a tap on the
        // current zone (a one-node list).
        if (walkPath.Count < 2)
        {
            return;
        }

        // Roads are stored in one direction only, so each hop is matched either way and isReverse
        // records which. E.g. route A, B, C with roads A→B and C→B gives A→B forward and C→B
        // reversed. A hop with no road is skipped.
        for (int i = 0; i < walkPath.Count - 1; i++)
        {
            foreach (MapPath tMapPath in allPaths)
            {
                if (tMapPath.begin == walkPath[i] && tMapPath.end == walkPath[i + 1])
                {
                    tMapPath.isReverse = false;
                    WalkPath.Add(tMapPath);
                    break;
                }
                else if (tMapPath.end == walkPath[i] && tMapPath.begin == walkPath[i + 1])
                {
                    tMapPath.isReverse = true;
                    WalkPath.Add(tMapPath);
                    break;
                }
            }
        }
        if (WalkPath.Count > 0)
        {
            allMoveCount = WalkPath.Count;
            PlayMove(WalkPath);
        }
    }

    /// <summary>
    /// Called once per finished segment; at the trip length it restores the shared road state and
    /// accepts taps again.
    /// </summary>
    public void PlayPathEnd()
    {
        Debug.Log("playPathEnd");
        nowMoveCount++;
        if (nowMoveCount == allMoveCount)
        {
            ResetAllPathData();
            nowMoveCount = 0;
            allMoveCount = 0;
            isMoving = false;
        }
    }

    /// <summary>
    /// Each animator gets its direction and a link to the next, so playing only the first runs the
    /// whole chain. The last keeps whatever nextAnimation it has, which ResetAllPathData clears
    /// after every trip.
    /// </summary>
    void PlayMove(List<MapPath> paths)
    {
        for (int i = 0; i < paths.Count; i++)
        {
            if (paths[i].isReverse)
            {
                paths[i].cpBezierAnimator.setMode(CameraPathBezierAnimator.modes.reverse);
            }
            else
            {
                paths[i].cpBezierAnimator.setMode(CameraPathBezierAnimator.modes.once);
            }

            if (i < paths.Count - 1)
            {
                Debug.Log("i:" + i);
                paths[i].cpBezierAnimator.nextAnimation = paths[i + 1].cpBezierAnimator;
            }
        }

        paths[0].cpBezierAnimator.Play();
        isMoving = true;
    }

    /// <summary>
    /// Succeeds only when exactly one collider lies within radius 1 of the position; otherwise
    /// nowNode keeps its old value.
    /// </summary>
    public void SetNowNode(Vector3 position)
    {
        Collider[] cols = Physics.OverlapSphere(position, 1.0f);
        if (cols.Length == 1)
        {
            nowNode = cols[0].gameObject.GetComponent<Node>();
        }
        else
        {
            Debug.Log("get nowNode error");
        }
    }

    public Node GetNowNode()
    {
        if (nowNode != null)
        {
            return nowNode;
        }
        else
        {
            Debug.Log("get nowNode error");
            return null;
        }
    }

    /// <summary>
    /// isReverse and nextAnimation live on the shared MapPath objects, so they are restored after
    /// each trip; otherwise a later trip could inherit a reversed mode or a stale link.
    /// </summary>
    void ResetAllPathData()
    {
        foreach (MapPath tMapPath in allPaths)
        {
            tMapPath.isReverse = false;
            tMapPath.cpBezierAnimator.setMode(CameraPathBezierAnimator.modes.once);
            tMapPath.cpBezierAnimator.nextAnimation = null;
        }
    }

    public void SetCameraPathTarget(GameObject avatar)
    {
        foreach (MapPath tMapPath in allPaths)
        {
            tMapPath.cpBezierAnimator.animationTarget = avatar.transform;
        }
    }

    public void PlayNewNodeAnimation()
    {
        if (EOA4Application.instance.m_GameDataSystem.newNodePair.Count <= 0)
        {
            return;
        }

        this.StartCoroutine(CameraSmoothToNewNode());
    }

    GameObject particeRoad_SP;

    /// <summary>
    /// The road is cloned under the same parent so the particle can travel it while the original,
    /// whose animator targets the avatar, stays untouched. moveObject is tweened for one second,
    /// then the particle starts.
    /// </summary>
    IEnumerator CameraSmoothToNewNode()
    {
        int from = EOA4Application.instance.m_GameDataSystem.newNodePair[0].fromNode;
        int to = EOA4Application.instance.m_GameDataSystem.newNodePair[0].toNode;


        // FindMapPath matches begin to fromNode and end to toNode only, so a pair must be queued
        // in the road's stored direction.
        pathParticle = NGUITools.AddChild(FindMapPath(from, to).transform.parent.gameObject, FindMapPath(from, to).gameObject).GetComponent<MapPath>();
        pathParticle.transform.position = FindMapPath(from, to).transform.position;

        Vector3 lookat = new Vector3(pathParticle.pathTexture.transform.position.x, 0, pathParticle.pathTexture.transform.position.z);
        TweenPosition.Begin(moveObject, 1.0f, lookat / 10);

        yield return new WaitForSeconds(1.0f);



        particeRoad_SP = ResourceManager.Instance.GetEffect("road_PS", true);
        // The clone's texture is hidden so only the particle is seen moving; when its animation
        // ends, startShowNewNode runs.
        pathParticle.pathTexture.gameObject.SetActive(false);
        pathParticle.gameObject.SetActive(true);

        pathParticle.cpBezierAnimator.animationTarget = particeRoad_SP.transform;
        pathParticle.cpBezierAnimator.AnimationFinished += startShowNewNode;
        pathParticle.cpBezierAnimator.Play();
    }

    public void startShowNewNode()
    {
        StartCoroutine(ShowBuild());
    }

    IEnumerator ShowBuild()
    {
        yield return new WaitForSeconds(0.5f);

        Node node = null;

        // Picks the end of the pair that is not yet unlocked; e.g. pair 3→7 with unlocked {3}
        // gives newNodeID 7. If both ends are unlocked, newNodeID keeps its previous value and the
        // check below decides on that.
        int from = EOA4Application.instance.m_GameDataSystem.newNodePair[0].fromNode;
        int to = EOA4Application.instance.m_GameDataSystem.newNodePair[0].toNode;


        if (!EOA4Application.instance.m_GameDataSystem.enableNodeID.Contains(from))
        {
            newNodeID = from;
        }

        if (!EOA4Application.instance.m_GameDataSystem.enableNodeID.Contains(to))
        {
            newNodeID = to;
        }

        // A new zone gets the build effect and is marked unlocked at once, while
        // deleteAllShowObject finishes the visuals later; a known zone only needs its road shown.
        if (!EOA4Application.instance.m_GameDataSystem.enableNodeID.Contains(newNodeID))
        {
            GameObject buildAnimation = ResourceManager.Instance.GetEffect("building_01", true);

            foreach (Node tNode in allNodes)
            {
                if (tNode.ZoneDBFGUID == newNodeID)
                {
                    node = tNode;
                }
            }

            if (node != null)
            {
                UINewZone zone = buildAnimation.GetComponent<UINewZone>();
                Debug.Log("node.ZoneDBFGUID:" + node.ZoneDBFGUID);
                ZoneDBF zoneDBF = GameDataDB.ZoneDB.GetData(node.ZoneDBFGUID);
                Debug.Log("zoneDBF.ZoneIcon:" + zoneDBF.ZoneIcon);

                zone.SetZoneIcon(zoneDBF.ZoneIcon);

                buildAnimation.transform.parent = node.transform.parent;
                buildAnimation.transform.localPosition = node.transform.localPosition + new Vector3(0,0,2.7f);
                buildAnimation.transform.localEulerAngles = new Vector3(270, 0, 0);
                buildAnimation.transform.localScale = new Vector3(1, 1, 1);

                StartCoroutine(deleteAllShowObject(buildAnimation));

                MusicControlSystem.PlaySound("s_sys_newstage", 1);
            }

            EOA4Application.instance.m_GameDataSystem.enableNodeID.Add(newNodeID);
        }
        else
        {
            StartCoroutine(ShowPath());
        }

        
    }
    
    /// <summary>
    /// Removes the particle and clone, shows the real road after 0.7 s, then removes the effect and
    /// shows the zone 0.5 s later. Only then is the pair dequeued, and QFSM_ShowNewZone is pushed
    /// only if more pairs remain.
    /// </summary>
    IEnumerator deleteAllShowObject(GameObject buildAnimation)
    {
        int from = EOA4Application.instance.m_GameDataSystem.newNodePair[0].fromNode;
        int to = EOA4Application.instance.m_GameDataSystem.newNodePair[0].toNode;


        DestroyImmediate(particeRoad_SP);
        DestroyImmediate(pathParticle.gameObject);

        yield return new WaitForSeconds(0.7f);
        FindMapPath(from, to).gameObject.SetActive(true);


        yield return new WaitForSeconds(0.5f);
        DestroyImmediate(buildAnimation);
        FindNode(newNodeID).gameObject.SetActive(true);
        EOA4Application.instance.m_GameDataSystem.newNodePair.RemoveAt(0);

        if (EOA4Application.instance.m_GameDataSystem.newNodePair.Count > 0)
        {
            EOA4Application.instance.PushStateAndPopLastState("QFSM_ShowNewZone");
        }
    }

    /// <summary>
    /// Same timing as deleteAllShowObject, for a pair whose zones were already unlocked, with no
    /// build effect or zone to show.
    /// </summary>
    IEnumerator ShowPath()
    {
        int from = EOA4Application.instance.m_GameDataSystem.newNodePair[0].fromNode;
        int to = EOA4Application.instance.m_GameDataSystem.newNodePair[0].toNode;


        DestroyImmediate(particeRoad_SP);
        DestroyImmediate(pathParticle.gameObject);

        yield return new WaitForSeconds(0.7f);
        FindMapPath(from, to).gameObject.SetActive(true);


        yield return new WaitForSeconds(0.5f);

        EOA4Application.instance.m_GameDataSystem.newNodePair.RemoveAt(0);

        if (EOA4Application.instance.m_GameDataSystem.newNodePair.Count > 0)
        {
            EOA4Application.instance.PushStateAndPopLastState("QFSM_ShowNewZone");
        }
    }
    
    /// <summary>
    /// Returns null when no road runs in the stored direction from beginNodeID to endNodeID.
    /// </summary>
    public MapPath FindMapPath(int beginNodeID, int endNodeID)
    {
        foreach (MapPath tMapPath in allPaths)
        {
            if (tMapPath.begin.ZoneDBFGUID == beginNodeID && tMapPath.end.ZoneDBFGUID == endNodeID)
            {
                return tMapPath;
            }
        }
        return null;
    }

    public Node FindNode(int nodeID)
    {

        foreach (Node tNode in allNodes)
        {
            if (tNode.ZoneDBFGUID == nodeID)
            {
                return tNode;
            }
        }
        return null;
    }

    /// <summary>
    /// Road clone for the particle run; created in CameraSmoothToNewNode and destroyed in
    /// deleteAllShowObject or ShowPath.
    /// </summary>
    MapPath pathParticle;
}
