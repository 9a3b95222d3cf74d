/*
 * Holds the zone-selection widgets. Init takes them from container components by index.
 */
using UnityEngine;

public sealed class ZoneProp : MonoBehaviour {

	public UILabel lastZoneNum;
	public UILabel lastZoneName;
	public UILabel lastZoneStatus;
	public UILabel zoneFrom;
	public UILabel zoneTo;
	public UIGrid allZoneGrid;
	public RightZoneList rightZoneList;


	public void Init() {
		var labels = gameObject.GetComponent<UILabelContainer>().labels;
		var grids = gameObject.GetComponent<UIGridContainer>().grids;
		var pars = GetComponent<GameObjectContainer>().pars;
		this.lastZoneNum = labels[0];
		this.lastZoneName = labels[1];
		this.lastZoneStatus = labels[2];
		this.zoneFrom = labels[3];	
		this.zoneTo = labels[4];
		this.allZoneGrid = grids[0];
		// AddComponent adds a new RightZoneList on every call, so Init should run once per object.
		this.rightZoneList = pars[0].AddComponent<RightZoneList>();

	}
}
