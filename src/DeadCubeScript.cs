using UnityEngine;

using System.Collections.Generic;
/// <summary>
/// DeadCube That contains one SAGE inside and that generate an an obstacle
/// </summary>
public class DeadCubeScript : MonoBehaviour
{
    /// <summary>
    /// The Crystals attached to the cube.
    /// </summary>
    public MeshRenderer Crystal1, Crystal2, Crystal3;

    public List<SAGEScript> SAGEList;

    /// <summary>
    /// Materials with differente colors for each SAGE.
    /// </summary>
    public Material Blue, Red, Green, Yellow;

    /// <summary>
    /// The current position 2d on the matrix.
    /// </summary>
    public Vector2 CurrentPosOnTheMatrix;

    /// <summary>
    /// The Healt Point of the Cube
    /// </summary>
    public float HP = 1;


    /// <summary>
    /// Make the cube vanish from the matrix
    /// </summary>
    public void Die()
    {
        // The tile is cleared right away so it is free at once, while the object stays visible 0.5
        // seconds longer.
        GameManagerScript.CurrentGameManager.SetCharacterOnMatrix(CurrentPosOnTheMatrix, MatrixElement.None);
        Invoke("Diactivevate", 0.5f);
    }
    public void Diactivevate() { gameObject.SetActive(false); }
}
