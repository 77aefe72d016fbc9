/*
 * Keeps one fence piece per integer grid cell in the shared GameState.Fences map and decides which
 * connecting segments and poles are shown. On Awake or load, a piece rounds its position to a
 * cell, registers itself there and marks the cell as blocked for AStar. UpdateConnections then
 * links it to the eight surrounding cells and also changes its neighbours' segments and poles, so
 * how a run looks depends on the order in which pieces update. Health chooses between intact and
 * destructed models, and at zero the piece removes itself and refreshes its neighbours.
 */
using UnityEngine;

/// <summary>Provides functionality for the fence.</summary>
public class Fence : Serializable {

    /// <summary>if true the north fence is visible.</summary>
    public bool ShowNorthFence;

    /// <summary>if true the west fence is visible.</summary>
    public bool ShowWestFence;

    /// <summary>if true the north west fence is visible.</summary>
    public bool ShowNorthWestFence;

    /// <summary>if true the north east fence is visible.</summary>    
    public bool ShowNorthEastFence;
    
    /// <summary>if true the pole is visible.</summary>
    public bool ShowPole;

    /// <summary>The world position X.</summary>
    private int FencePositionX;
    
    /// <summary>The world position Z.</summary>
    private int FencePositionZ;

    /// <summary>The maximal health of the fence.</summary>
    private float MaxHealth = 10f;

    /// <summary>The current health of the fence.</summary>
    private float Health = 10f;    
    
    /// <summary>Called when the GameObject is activated</summary>    
    private void Awake() {
        // Registration comes first so the map holds this piece; UpdateVisibility then applies the
        // Show flags already set on the component to the child models.
        RegisterFence();        
        UpdateVisibility();        
    }

    /// <summary>Register fence in the global fence map.</summary>
    private void RegisterFence() {
        // Rounding snaps the world position to a cell, e.g. x 3.4 and z 7.6 give cell (3, 8);
        // Destroy and every neighbour lookup reuse these two values.
        FencePositionX = Mathf.RoundToInt(transform.position.x);  
        FencePositionZ = Mathf.RoundToInt(transform.position.z);
        GameState.Fences[FencePositionX, FencePositionZ] = this;
        GetComponent<BlockingObject>().AddBlocking(AStar.BlockingType.Fence);
    } 

    /// <summary>Updates the rotation of the fence-pole randomly.</summary>
    public void UpdateRotation() {
        // Gives the pole a random angle about its local Z axis between 0 and 360 degrees; the
        // angle isn't saved, so each load picks a new one.
        transform.Find("FencePole").transform.localRotation = Quaternion.Euler(0f, 0f, Random.Range(0f, 360f));
    }

    /// <summary>Destroys this object.</summary>
    public void Destroy() {
        GetComponent<BlockingObject>().RemoveBlocking();
        // The cell is cleared before the neighbours update, so their UpdateConnections no longer
        // see this piece and drop the segments and poles that pointed to it.
        GameState.Fences[FencePositionX, FencePositionZ] = null;        
        // All eight surrounding cells are refreshed because any of them may own, or receive, a
        // segment toward this cell.
        if (GameState.Fences[FencePositionX - 1, FencePositionZ] != null) GameState.Fences[FencePositionX - 1, FencePositionZ].UpdateConnections();
        if (GameState.Fences[FencePositionX + 1, FencePositionZ] != null) GameState.Fences[FencePositionX + 1, FencePositionZ].UpdateConnections();
        if (GameState.Fences[FencePositionX, FencePositionZ - 1] != null) GameState.Fences[FencePositionX, FencePositionZ - 1].UpdateConnections();
        if (GameState.Fences[FencePositionX, FencePositionZ + 1] != null) GameState.Fences[FencePositionX, FencePositionZ + 1].UpdateConnections();
        if (GameState.Fences[FencePositionX - 1, FencePositionZ + 1] != null) GameState.Fences[FencePositionX - 1, FencePositionZ + 1].UpdateConnections();
        if (GameState.Fences[FencePositionX + 1, FencePositionZ - 1] != null) GameState.Fences[FencePositionX + 1, FencePositionZ - 1].UpdateConnections();
        if (GameState.Fences[FencePositionX + 1, FencePositionZ + 1] != null) GameState.Fences[FencePositionX + 1, FencePositionZ + 1].UpdateConnections();
        if (GameState.Fences[FencePositionX - 1, FencePositionZ - 1] != null) GameState.Fences[FencePositionX - 1, FencePositionZ - 1].UpdateConnections();
		// With one argument this resolves to Unity's static Object.Destroy, not this parameterless
		// method, and removes the whole GameObject.
		Destroy(this.gameObject);
	}
  
    /// <summary>Updates the connections and look of all fence connections.</summary>
    public void UpdateConnections() {
        // Starts from a lone piece: own pole shown and all owned segments hidden. A piece owns
        // only its West, North, NorthWest and NorthEast segments; links toward east, south, south
        // east and south west are drawn by switching on the neighbour's matching segment.
        SetPoleVisibility(true);
        SetWestFenceVisibility(false);
        SetNorthEastFenceVisibility(false);
        SetNorthFenceVisibility(false);
        SetNorthWestFenceVisibility(false);

        int positionX = FencePositionX;
        int positionZ = FencePositionZ;

        // The neighbour's pole is raised first, so the checks below decide whether it stays.
        if (GameState.Fences[positionX - 1, positionZ] != null) {
            SetWestFenceVisibility(true);
            GameState.Fences[positionX - 1, positionZ].SetPoleVisibility(true);

            // Remove Single Connection
            if (ShowPole && GameState.Fences[positionX - 2, positionZ] != null && GameState.Fences[positionX - 1, positionZ + 1] == null && GameState.Fences[positionX - 1, positionZ - 1] == null && GameState.Fences[positionX - 2, positionZ].ShowPole) {
                // The west neighbour is a middle post of a straight run when the cell two steps
                // west has a visible pole and nothing lies north or south of the neighbour.
                // Example: pieces at x 1, 2 and 3 on one row; updating x 3 hides the pole at x 2.
                GameState.Fences[positionX - 1, positionZ].SetPoleVisibility(false);
            }

            // Show Pole
            if (GameState.Fences[positionX - 1, positionZ].HasDiagonalNeighbour()) {
                // A neighbour that also meets a diagonal run keeps its pole, undoing the hide
                // above.
                GameState.Fences[positionX - 1, positionZ].SetPoleVisibility(true);
            }
        }

        // The segment between the two pieces belongs to the east piece, so its West segment is
        // switched on; the pole rules mirror the west case using x + 2.
        if (GameState.Fences[positionX + 1, positionZ] != null) {
            GameState.Fences[positionX + 1, positionZ].SetWestFenceVisibility(true);
          
            // Remove Single Connection 
            if (ShowPole && GameState.Fences[positionX + 2, positionZ] != null && GameState.Fences[positionX + 1, positionZ + 1] == null && GameState.Fences[positionX + 1, positionZ - 1] == null && GameState.Fences[positionX + 2, positionZ].ShowPole) {
                GameState.Fences[positionX + 1, positionZ].SetPoleVisibility(false);
            }            

            // Show Pole
            if (GameState.Fences[positionX + 1, positionZ].HasDiagonalNeighbour()) {
                GameState.Fences[positionX + 1, positionZ].SetPoleVisibility(true);
            }
        }

        if (GameState.Fences[positionX, positionZ + 1] != null) {
            SetNorthFenceVisibility(true);            
            GameState.Fences[positionX, positionZ + 1].SetPoleVisibility(true);

            // Remove Single Connection
            if (ShowPole && GameState.Fences[positionX, positionZ + 2] != null && GameState.Fences[positionX - 1, positionZ + 1] == null && GameState.Fences[positionX + 1, positionZ + 1] == null && GameState.Fences[positionX, positionZ + 2].ShowPole) {
                GameState.Fences[positionX, positionZ + 1].SetPoleVisibility(false);
            }

            // Show Pole
            if (GameState.Fences[positionX, positionZ + 1].HasDiagonalNeighbour()) {
                GameState.Fences[positionX, positionZ + 1].SetPoleVisibility(true);
            }
        }

        if (GameState.Fences[positionX, positionZ - 1] != null) {
            GameState.Fences[positionX, positionZ - 1].SetNorthFenceVisibility(true);

            // Remove Single
            if (ShowPole && GameState.Fences[positionX, positionZ - 2] != null && GameState.Fences[positionX - 1, positionZ - 1] == null && GameState.Fences[positionX + 1, positionZ - 1] == null && GameState.Fences[positionX, positionZ - 2].ShowPole) {
                GameState.Fences[positionX, positionZ - 1].SetPoleVisibility(false);
            }

            // Show
            if (GameState.Fences[positionX, positionZ - 1].HasDiagonalNeighbour()) {
                GameState.Fences[positionX, positionZ - 1].SetPoleVisibility(true);
            }
        }


        // A diagonal link is drawn only when both cells beside the shared corner are empty. For
        // (x-1, z+1) these are (x-1, z) and (x, z+1); if either holds a fence, the two pieces are
        // already joined through it by straight segments.
        if (GameState.Fences[positionX - 1, positionZ + 1] != null && GameState.Fences[positionX - 1, positionZ] == null && GameState.Fences[positionX, positionZ + 1] == null) {
            SetNorthWestFenceVisibility(true);            
            GameState.Fences[positionX - 1, positionZ + 1].SetPoleVisibility(true);

            // Remove Single
            if (ShowPole && GameState.Fences[positionX -2, positionZ  + 2] != null && GameState.Fences[positionX, positionZ + 1] == null && GameState.Fences[positionX - 1, positionZ] == null && GameState.Fences[positionX - 2, positionZ + 2].ShowPole) {
                // Diagonal runs hide a middle pole the same way, looking two steps along the
                // diagonal. The straight-neighbour check below restores the pole where a straight
                // run meets the diagonal one.
                GameState.Fences[positionX - 1, positionZ + 1].SetPoleVisibility(false);
            }

            // Show
            if (GameState.Fences[positionX - 1, positionZ + 1].HasStraightNeighbour()) {
                GameState.Fences[positionX - 1, positionZ + 1].SetPoleVisibility(true);
            }
        }

        if (GameState.Fences[positionX + 1, positionZ - 1] != null && GameState.Fences[positionX + 1, positionZ] == null && GameState.Fences[positionX, positionZ - 1] == null) {
            GameState.Fences[positionX + 1, positionZ - 1].SetNorthWestFenceVisibility(true);

            // Remove Single
            if (ShowPole && GameState.Fences[positionX + 2, positionZ - 2] != null && GameState.Fences[positionX, positionZ - 1] == null && GameState.Fences[positionX + 1, positionZ] == null && GameState.Fences[positionX + 2, positionZ - 2].ShowPole) {
                GameState.Fences[positionX + 1, positionZ - 1].SetPoleVisibility(false);
            }

            // Show
            if (GameState.Fences[positionX + 1, positionZ - 1].HasStraightNeighbour()) {
                GameState.Fences[positionX + 1, positionZ - 1].SetPoleVisibility(true);
            }
        }

        // North east uses this piece's own NorthEast segment under the same empty-corner rule.
        if (GameState.Fences[positionX + 1, positionZ + 1] != null && GameState.Fences[positionX + 1, positionZ] == null && GameState.Fences[positionX, positionZ + 1] == null) {
            SetNorthEastFenceVisibility(true);
            GameState.Fences[positionX + 1, positionZ + 1].SetPoleVisibility(true);

            // Remove Single
            if (ShowPole && GameState.Fences[positionX + 2, positionZ + 2] != null && GameState.Fences[positionX, positionZ + 1] == null && GameState.Fences[positionX + 1, positionZ] == null && GameState.Fences[positionX + 2, positionZ + 2].ShowPole) {
                GameState.Fences[positionX + 1, positionZ + 1].SetPoleVisibility(false);
            }

            // Show
            if (GameState.Fences[positionX + 1, positionZ + 1].HasStraightNeighbour()) {
                GameState.Fences[positionX + 1, positionZ + 1].SetPoleVisibility(true);
            }
        }

        if (GameState.Fences[positionX - 1, positionZ - 1] != null && GameState.Fences[positionX - 1, positionZ] == null && GameState.Fences[positionX, positionZ - 1] == null) {
            GameState.Fences[positionX - 1, positionZ - 1].SetNorthEastFenceVisibility(true);

            // Remove Single
            if (ShowPole && GameState.Fences[positionX -2, positionZ - 2] != null && GameState.Fences[positionX, positionZ - 1] == null && GameState.Fences[positionX - 1, positionZ] == null && GameState.Fences[positionX - 2, positionZ -2].ShowPole) {
                GameState.Fences[positionX - 1, positionZ - 1].SetPoleVisibility(false);
            }

            // Show
            if (GameState.Fences[positionX - 1, positionZ - 1].HasStraightNeighbour()) {
                GameState.Fences[positionX - 1, positionZ - 1].SetPoleVisibility(true);
            }
        }

        // Hide the own pole if the fence lies between two opposite neighbours with visible poles
        if ((HasVisiblePole(positionX, positionZ - 1) && HasVisiblePole(positionX, positionZ + 1))) {
            SetPoleVisibility(false);
        }
        else if ((HasVisiblePole(positionX - 1, positionZ) && HasVisiblePole(positionX + 1, positionZ))) {
            // Example: pieces at (0,0), (1,0) and (2,0) with both end poles shown; updating (1,0)
            // finds visible poles west and east and hides its own.
            SetPoleVisibility(false);
        }
        else if ((HasVisiblePole(positionX - 1, positionZ - 1) && HasVisiblePole(positionX + 1, positionZ + 1)) || ((HasVisiblePole(positionX + 1, positionZ - 1)) && HasVisiblePole(positionX - 1, positionZ + 1))) {
            SetPoleVisibility(false);
        }

        // These last two checks override the hiding above. A corner between a straight and a
        // diagonal run, or a junction of three or more links, keeps its pole.
        if (HasDiagonalNeighbour() && HasStraightNeighbour()) {
            SetPoleVisibility(true);
        }

        // Example: a T junction with links west, east and north counts 3 (own West, own North, the
        // east piece's West) and keeps the pole.
        if (GetNumberOfConnections() > 2) {
            SetPoleVisibility(true);
        }
	}

    /// <summary>Returns number of fence-connections.</summary>
    public int GetNumberOfConnections() {

        // Counts the four segments this piece owns plus the four neighbour-owned segments that end
        // at this cell, giving 0 to 8. It reads the flags as last set by each piece's
        // UpdateConnections.
        int connections = 0;

        if (ShowWestFence) connections++;
        if (ShowNorthFence) connections++;
        if (ShowNorthWestFence) connections++;
        if (ShowNorthEastFence) connections++;

        if (GameState.Fences[FencePositionX + 1, FencePositionZ] != null && GameState.Fences[FencePositionX + 1, FencePositionZ].ShowWestFence) connections++;
        if (GameState.Fences[FencePositionX, FencePositionZ - 1] != null && GameState.Fences[FencePositionX, FencePositionZ - 1].ShowNorthFence) connections++;
        if (GameState.Fences[FencePositionX + 1, FencePositionZ - 1] != null && GameState.Fences[FencePositionX + 1, FencePositionZ - 1].ShowNorthWestFence) connections++;
        if (GameState.Fences[FencePositionX - 1, FencePositionZ - 1] != null && GameState.Fences[FencePositionX - 1, FencePositionZ - 1].ShowNorthEastFence) connections++;

        return connections;
    }
  
    /// <summary>Reads the position and updates the connections to other fences.</summary>
    public void OnCreate() {
        // Doesn't write GameState.Fences; the map entry comes from RegisterFence, called in Awake
        // and OnDeserialize, and without it other pieces won't see this one as a neighbour.
        GetComponent<BlockingObject>().AddBlocking(AStar.BlockingType.Fence);
        FencePositionX = Mathf.RoundToInt(transform.position.x);
        FencePositionZ = Mathf.RoundToInt(transform.position.z);
        UpdateConnections();
    }
        
    /// <summary>Returns true if there is a straight Neighbour fence-pole connection. (West, East, North or South)</summary>
    public bool HasStraightNeighbour() {

        int positionX = FencePositionX;
        int positionZ = FencePositionZ;

        // Only neighbours whose pole is currently shown count, so a run's middle piece with a
        // hidden pole is ignored.
        if (HasVisiblePole ( positionX + 1, positionZ)) return true;
        if (HasVisiblePole(positionX - 1, positionZ)) return true;
        if (HasVisiblePole(positionX, positionZ + 1)) return true;
        if (HasVisiblePole(positionX, positionZ - 1)) return true;

		return false;
	}
        
    /// <summary>Returns true if there is a diagonal Neighbour fence-pole connection. (North East, North West, South East or South West)</summary>
    public bool HasDiagonalNeighbour() {
        
        int positionX = FencePositionX;
        int positionZ = FencePositionZ;

        // A piece at (5,5) checks (6,6), (4,6), (6,4) and (4,4).
        if (HasVisiblePole(positionX + 1, positionZ + 1)) return true;
        if (HasVisiblePole(positionX - 1, positionZ + 1)) return true;
        if (HasVisiblePole(positionX + 1, positionZ - 1)) return true;
        if (HasVisiblePole(positionX - 1, positionZ - 1)) return true;

        return false;
    }
        
    /// <summary>Checks if there is a Fence with a visible pole on the given coords</summary>    
    bool HasVisiblePole(int positionX, int positionZ) {

        if (GameState.Fences[positionX, positionZ] != null && GameState.Fences[positionX, positionZ].ShowPole) {
            return true;
        }

        return false;
    }
    
    /// <summary>Updates the visilibilty of the structure.</summary>
    public void UpdateVisibility() {
        // Re-applies the stored flags without recomputing connections; after a health change this
        // swaps each shown part between its intact and destructed model.
        SetPoleVisibility(ShowPole);    
        SetNorthFenceVisibility(ShowNorthFence);
        SetWestFenceVisibility(ShowWestFence);
        SetNorthWestFenceVisibility(ShowNorthWestFence);    
        SetNorthEastFenceVisibility(ShowNorthEastFence);
    }

    /// <summary>Returns true if the fence is desctructed.</summary>
    public bool IsDestructed() {
        // With MaxHealth 10, a piece counts as destructed below 5: health 5 is intact and 4.9 is
        // destructed.
        return Health < (MaxHealth * 0.5f);
    }

    /// <summary>Sets visibility of pole.</summary>
    private void SetPoleVisibility(bool visible) {
        // Both pole variants are switched off first, renderer and collider, so only the one
        // matching the current health state is turned back on.
        transform.Find("FencePole").renderer.enabled = false;
        transform.Find("FencePole").collider.enabled = false;

        transform.Find("FencePoleDestructed").renderer.enabled = false;
        transform.Find("FencePoleDestructed").collider.enabled = false;

        if (IsDestructed()) {
            transform.Find("FencePoleDestructed").renderer.enabled = visible;
            transform.Find("FencePoleDestructed").collider.enabled = visible;
        }
        else {
            transform.Find("FencePole").renderer.enabled = visible;
            transform.Find("FencePole").collider.enabled = visible;
        }

        // The flag is stored even when false; HasVisiblePole and the run rules of other pieces
        // read it.
        ShowPole = visible;
    }

    /// <summary>Sets visibility of north fence-connection.</summary>
    private void SetNorthFenceVisibility(bool visible) {

        // Segments follow the pole's pattern, showing the destructed or intact model and hiding
        // the other, but they switch renderers only, not colliders.
        if (IsDestructed()) {
            SetFenceVisibility("NorthFence", false);
            SetFenceVisibility("NorthFenceDestructed", visible);
        }
        else {
            SetFenceVisibility("NorthFence", visible);
            SetFenceVisibility("NorthFenceDestructed", false);
        }

        ShowNorthFence = visible;
    }

    /// <summary>Sets visibility of west fence-connection.</summary>
    private void SetWestFenceVisibility(bool visible) {

        if (IsDestructed()) {
            SetFenceVisibility("WestFence", false);
            SetFenceVisibility("WestFenceDestructed", visible);
        }
        else {
            SetFenceVisibility("WestFence", visible);
            SetFenceVisibility("WestFenceDestructed", false);
        }

        ShowWestFence = visible;
    }

    /// <summary>Sets visibility of north west fence-connection.</summary>
    private void SetNorthWestFenceVisibility(bool visible) {

        if (IsDestructed()) {
            SetFenceVisibility("NorthWestFence", false);
            SetFenceVisibility("NorthWestFenceDestructed", visible);
        }
        else {
            SetFenceVisibility("NorthWestFence", visible);
            SetFenceVisibility("NorthWestFenceDestructed", false);
        }

        ShowNorthWestFence = visible;
    }   
        
    /// <summary>Sets visibility of north east fence-connection.</summary>
    private void SetNorthEastFenceVisibility(bool visible) {

        if (IsDestructed()) {
            SetFenceVisibility("NorthEastFence", false);
            SetFenceVisibility("NorthEastFenceDestructed", visible);
        }
        else {
            SetFenceVisibility("NorthEastFence", visible);
            SetFenceVisibility("NorthEastFenceDestructed", false);
        }

        ShowNorthEastFence = visible;
    }
        
    /// <summary>Sets the visiblity of the given fence and the sub object fences.</summary>
    private void SetFenceVisibility(string name, bool visible) {
        // Find returns the named direct child. The loop then covers only that child's own direct
        // children, not deeper levels, and skips parts without a Renderer.
        Transform main = transform.Find(name);
        if (main.renderer != null) {
            main.renderer.enabled = visible;
        }

        foreach (Transform child in main) {
            if (child.renderer != null) child.renderer.enabled = visible;
        }
    }
    
    /// <summary>Sets the health of the fence.</summary>
    public void SetHealth(float health) {
        // The value isn't clamped to MaxHealth. Models swap when health crosses half of MaxHealth;
        // at zero or below, Destroy removes the piece and refreshes its neighbours.
        Health = health;
        UpdateVisibility();

        if (Health <= 0) {
            Destroy();
        }
    }  

    /// <summary>Sets the health by the health-percentage of the fence.</summary>
    public void SetHealthPercentage(float healthPercentage) {
        // Takes a fraction of MaxHealth: 0.4 gives health 4, which shows the destructed models,
        // and 0 removes the piece.
        SetHealth(MaxHealth * healthPercentage);
    }

    /// <summary>Get the current health.</summary>
    public float GetHealth() {
        return Health;
    }
            
    public override string GetSerializationName() {
        return "Fence";
    }

    /// <summary>
    /// OnDeserialize branches on the version it receives: version 1 data holds a position only, and
    /// version 2 adds health.
    /// </summary>
    public override int GetSerializationVersion() {
        return 2;
    }

    protected override void OnSerialize(SerializerBaseWriter writer) {
        // Rotation and the Show flags aren't saved; on load they are recomputed by UpdateRotation
        // and, through OnCreate, UpdateConnections.
        writer.Write("Position", gameObject.transform.position);
        writer.Write("Health", Health);
    }

    protected override void OnDeserialize(SerializerBaseReader reader, int id, int version) {
        if (version >= 1) {
            // The position must be set before RegisterFence, which rounds it into the map cell.
            gameObject.transform.position = reader.ReadVector();
            UpdateRotation();
            RegisterFence();
        }

        if (version >= 2) {
            // Read before OnDeserializationComplete, so UpdateConnections there already picks
            // intact or destructed models; version 1 data keeps the default of 10.
            Health = reader.ReadFloat("Health");
        }
    }

    /// <summary>Update the visibility after deserialization to get connections to other fences.</summary>
    public override void OnDeserializationComplete() {
        OnCreate();
    }

    public override bool IsMainSerializable() {
        return true;
    }
}
