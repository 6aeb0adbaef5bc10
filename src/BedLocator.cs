/*
 * Shows beds and the player's spawn position as dots on the radar, and lets the player rename a
 * bed. Start reads the world's bed list and places the spawn dot at the last bed, or at a saved
 * position when there are no beds. It gives every other bed its own dot and subscribes both
 * updates to the world's BedChanged event, so later changes rebuild them. Renaming takes two
 * calls: ShowBedName opens the panel and remembers the bed, then OnChangeBedName writes a new Bed
 * with the same coord back to the world.
 */
using System;
using System.Collections.Generic;
using Blocksters.MathLib;
using Blocksters.Terrain;
using UnityEngine;

using Debug = UnityEngine.Debug;

public class BedLocator : MonoBehaviour
{
    public TerrainLoader terrain;
    public RadarPoint bedDot;
    public RadarPoint spawnDot;
    public Transform radar;

    private RadarPoint spawnPoint;

    public Inventory inventory;

    public UILabel bedName;
    public UIInput nameInput;
    
    public Bed bed;
    
    /// <summary>
    /// Live bed dots keyed by Bed, which lets UpdateBeds reuse an existing dot instead of
    /// recreating it on every change.
    /// </summary>
    private Dictionary<Bed, RadarPoint> bedPoints = new Dictionary<Bed, RadarPoint>();

    public void ShowBedName(Bed bed)
    {
        inventory.ShowBedNamePanel();
        bedName.text = bed.name;
        nameInput.selected = true;
        this.bed = bed;
    }

    public void OnChangeBedName()
    {
        inventory.GameMode();
        // Relies on the bed remembered by ShowBedName, so that method must run first; only the
        // label is taken from the UI.
        Bed renamedBed = new Bed(bed.coord, bedName.text);
        terrain.world.AddBed(renamedBed);
    }

    private void SetSpawnPoint(Vector3i position)
    {
        Debug.Log("Adding spawning position " + position);
        if (spawnPoint != null)
        {
            Destroy(spawnPoint);
        }

        // Adds 0.5 on each axis to centre the dot in the block cell, e.g. block (3, 10, -2)
        // becomes (3.5, 10.5, -1.5).
        Vector3 p = new Vector3(position.X+0.5f, position.Y+0.5f, position.Z+0.5f);
        spawnPoint = Instantiate(spawnDot, p, transform.rotation) as RadarPoint;
        spawnPoint.transform.parent = transform;
    }

    private RadarPoint CreateBedPoint(Vector3i position)
    {
        Debug.Log("Adding spawning position " + position);
        Vector3 p = new Vector3(position.X+0.5f, position.Y+0.5f, position.Z+0.5f);
        RadarPoint bedPoint =  Instantiate(bedDot, p, transform.rotation) as RadarPoint;
        bedPoint.transform.parent = transform;
        bedPoint.transform.position = p;
        return bedPoint;
    }

    /// <summary>
    /// Dots still needed are moved out of bedPoints into the new map, so whatever is left in
    /// bedPoints afterwards belongs to beds no longer listed and is destroyed. Matching depends on
    /// how Bed compares as a dictionary key.
    /// </summary>
    private void UpdateBeds(List<Bed> beds)
    {
        Dictionary<Bed, RadarPoint> newBedPoints = new Dictionary<Bed, RadarPoint>();
        int count = beds.Count;
        int index = 0;
        foreach (Bed bed in beds)
        {
            // The last bed gets no bed dot because UpdateSpawnPoint marks it with the spawn dot.
            // index only advances in the other branch, which still works because the last bed is
            // reached last.
            if (index == count - 1)
            {
               
            }
            else
            {
                RadarPoint point;
                if (bedPoints.TryGetValue(bed, out point))
                {
                    bedPoints.Remove(bed);
                    newBedPoints.Add(bed, point);
                }
                else
                {
                    RadarPoint newPoint = CreateBedPoint(bed.coord);
                    newBedPoints.Add(bed, newPoint);
                }

                index++;
            }
        }

        foreach (var pair in bedPoints)
        {
            Destroy(pair.Value);
        }

        bedPoints = newBedPoints;
    }

    void OnReloadWorld()
    {
        Start();
    }

    void Start ()
    {
        List<Bed> beds = terrain.world.GetBeds();
        UpdateSpawnPoint(beds);
        UpdateBeds(beds);

        terrain.world.BedChanged += UpdateSpawnPoint;
        terrain.world.BedChanged += UpdateBeds;
    }

    private void UpdateSpawnPoint(List<Bed> beds)
    {
        // The origin is kept when there are no beds and spawn.pos cannot be loaded, since any
        // exception from Load is swallowed.
        Vector3i position = new Vector3i(0, 0, 0);
        if (beds.Count > 0)
        {
            // The last listed bed wins, e.g. with three beds the spawn dot goes to beds[2].
            position = beds[beds.Count - 1].coord;
        }
        else
        {
            try
            {
                Vector3 res = terrain.world.persistence.Load("spawn.pos");
                position = new Vector3i(Mathf.FloorToInt(res.x), Mathf.FloorToInt(res.y), Mathf.FloorToInt(res.z));
            }
            catch (Exception)
            {
                
            }
        }

        SetSpawnPoint(position);
    }
}
