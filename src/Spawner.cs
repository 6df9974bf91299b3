/*
 * Spawns dormant electron prefabs at points between pairs of edge transforms, with placement odds
 * that tighten as the electron count grows. spawnDormantElectron picks a mode and calls
 * findNextNodePair, which builds candidate pairs offset from the previous pair. getNextNode then
 * draws one pair, using odds from getProbabilityOfEasyNodes. The chosen indices persist, so each
 * spawn starts from the last one.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spawner : MonoBehaviour {

	private int firstIdx;
	/// <summary>
	/// -1 means no previous pair, so the next spawn starts from edges 1 and 2.
	/// </summary>
	private int previousFirstIdx = -1;
	private int secondIdx;
	private int previousSecondIdx = -1;
	private Transform mFirstSelectedEdge;
	private Transform mSecondSelectedEdge;
	private NodePairs prevNodePair;
	public Transform[] spawnerEdges;
	public GameObject dormantElectron;
	public GameObject starDormantElectron;
	/// <summary>
	/// Static, so every Spawner shares it; it is rewritten on each spawn.
	/// </summary>
	public static string mode = "easy";

	public void resetStartIndex (){
		previousFirstIdx = -1;
		previousSecondIdx = -1;
	}
	public GameObject spawnDormantElectron(int polarity, int failCount, int totalElectrons) {
		int failThreshold =2;
		mode = "easy";
		if(totalElectrons>=25 && totalElectrons<50)
			failThreshold =4;
		else if(totalElectrons>=50 && totalElectrons<75)
			failThreshold =6;
		else if(totalElectrons>=75 && totalElectrons<100)
			failThreshold =7;
		else if(totalElectrons>=100)
			failThreshold =9;

		// Example: 60 electrons gives threshold 6, so 7 fails mean easy mode.
		if(failCount>failThreshold)
			mode = "easy";
		else
			mode = "hard";


		// The returned Vector2 widens to a Vector3 with z set to 0.
		Vector3 nextPos = findNextNodePair(previousFirstIdx==-1? 1:previousFirstIdx, previousSecondIdx==-1? 2:previousSecondIdx, spawnerEdges.Length, mode, polarity, totalElectrons);
		GameObject electron = null;
		if(toss()>0.95f)
			electron = Instantiate (starDormantElectron, nextPos, Quaternion.identity);
		else
			electron = Instantiate (dormantElectron, nextPos, Quaternion.identity);


		return electron;
	}

	public Vector2 findNextNodePair(int c1, int c2, int totalNodes, string mode, int polarity, int level){
		// Easy mode offsets by two edges and hard by one; polarity 1 uses totalNodes minus that
		// step.
		int shiftPos = mode.Equals ("easy") ? polarity == 0 ? 2 : totalNodes - 2 : polarity == 0 ? 1 : totalNodes - 1;
		int direction = polarity == 0 ? 1 : -1;
		List<NodePairs> allNodes = new List<NodePairs> ();
		for(int i =0; i <= totalNodes/2; i++){
			// Example: 8 edges, previous pair 1 and 2, easy mode, polarity 0 gives pairs (3,4)
			// through (7,0), five in all.
			allNodes.Add (new NodePairs ((c1+shiftPos+(direction*i))%totalNodes, (c2 + shiftPos + (direction*i))%totalNodes));
		}
		NodePairs nextPairs = getNextNode (allNodes, level, mode);

		previousFirstIdx = nextPairs.getNode1();
		previousSecondIdx = nextPairs.getNode2();
		float x = Random.Range (spawnerEdges[nextPairs.getNode1()].position.x, spawnerEdges[nextPairs.getNode2()].position.x);
		float y = Random.Range (spawnerEdges[nextPairs.getNode1()].position.y, spawnerEdges[nextPairs.getNode2()].position.y);
		// Easy mode spawns at a random point between the two edges; hard mode uses their midpoint.
		if (mode.Equals ("hard")) {
			x = (spawnerEdges[nextPairs.getNode1()].position.x + spawnerEdges[nextPairs.getNode2()].position.x)/2;
			y = (spawnerEdges[nextPairs.getNode1()].position.y + spawnerEdges[nextPairs.getNode2()].position.y)/2;
		}
		return new Vector2(x, y);

	}

	private NodePairs getNextNode(List<NodePairs> allNodes, int level, string mode){
		float easyProbability = getProbabilityOfEasyNodes (level, mode);
		NodePairs toReturn = new NodePairs (0, 1);

		int randomSelector = toss () <= easyProbability ? 1 : 3;

		// The int overload excludes its upper bound, so with five pairs this picks index 0 to 3,
		// or 0 to 1.
		int randIndex = Random.Range (0, allNodes.Count-randomSelector);
		toReturn  = allNodes [randIndex];
		// A repeated pair moves to the next index, wrapping to 0.
		if (prevNodePair != null && toReturn.getNode1 () == prevNodePair.getNode1 () && toReturn.getNode2 () == prevNodePair.getNode2 ()) {
			toReturn = allNodes [(randIndex + 1) % allNodes.Count];
		}

		prevNodePair = toReturn;
		return toReturn;
	}

	private float getProbabilityOfEasyNodes(int level, string mode){
	
		// Below 25 or from 200 on, this stays 1.0, and toss never exceeds 0.99.
		float toss = 1.0f;
		if (level >= 25 && level < 50)
		{
			toss = mode.Equals ("easy")? 0.85f : 0.75f;
		}
		else if (level >= 50 && level < 75)
		{
			toss = mode.Equals ("easy")? 0.65f : 0.55f;
		}
		else if (level >= 75 && level < 100)
			toss = mode.Equals ("easy")? 0.5f : 0.45f;
		else if (level >= 100 && level < 150)
			toss = mode.Equals ("easy")? 0.4f : 0.35f;
		else if (level >= 150 && level < 200)
			toss = mode.Equals ("easy")? 0.30f : 0.25f;

		return toss;
	}

	private float toss(){
		
		return Random.Range (0.0f, 0.99f);
	}
}

internal class NodePairs{
	private int node1;
	private int node2;
	public NodePairs(int n1, int n2){
		this.node1 = n1;
		this.node2 = n2;
	}
	public int getNode1(){
		return this.node1;
	}
	public int getNode2(){
		return this.node2;
	}
}
