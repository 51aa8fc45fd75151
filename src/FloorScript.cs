/*
 * Builds a grid of MatrixWidth columns by MatrixHeight rows of floor tiles as children of this
 * object. The first and last columns are always base tiles, and inner columns pick one of seven
 * tile kinds at random for each cell.
 */
using UnityEngine;

public class FloorScript : MonoBehaviour
{ 
    [SerializeField]
    private GameObject FloorBase;
    [SerializeField]
    private GameObject FloorAddAtt;
    [SerializeField]
    private GameObject FloorAddSpeed;
    [SerializeField]
    private GameObject FloorAddDef;
    [SerializeField]
    private GameObject FloorSubAtt;
    [SerializeField]
    private GameObject FloorSubSpeed;
    [SerializeField]
    private GameObject FloorSubDef;

    [SerializeField] [Range(1, 10)]
    private int MatrixWidth = 3;
    [SerializeField] [Range(1, 10)]
    private int MatrixHeight = 3;

    /// <summary>
    /// Assigned in Start, so it stays null until Start runs; if several instances exist, the last
    /// one to start replaces the others.
    /// </summary>
    public static FloorScript current;

    private void Start()
    {
        current = this;
    }

    public void CreateFloor()
    {
        for (int j = 0; j < MatrixWidth; j++)
        {
            for (int i = 0; i < MatrixHeight; i++)
            {

                GameObject QuadToInst = null;
                // Random.Range with integers excludes its upper bound, so the cast draws values 0
                // to 6; with a width of 1, column 0 is both first and last and is always base.
                FloorType floorType = j == 0 || j == MatrixWidth - 1 ? FloorType.Base : (FloorType)Random.Range(0, 7);
                switch (floorType)
                {
                    case FloorType.Base:
                        QuadToInst = Instantiate(FloorBase);
                        break;
                    case FloorType.AddSpeed:
                        QuadToInst = Instantiate(FloorAddSpeed);
                        break;
                    case FloorType.AddAtt:
                        QuadToInst = Instantiate(FloorAddAtt);
                        break;
                    case FloorType.AddDef:
                        QuadToInst = Instantiate(FloorAddDef);
                        break;
                    case FloorType.SubSpeed:
                        QuadToInst = Instantiate(FloorSubSpeed);
                        break;
                    case FloorType.SubAtt:
                        QuadToInst = Instantiate(FloorSubAtt);
                        break;
                    case FloorType.SubDef:
                        QuadToInst = Instantiate(FloorSubDef);
                        break;
                }
                QuadToInst.transform.parent = transform;
                // Offsetting by 0.5 centres each unit tile in its cell: with a width of 3, the
                // tiles sit at x 0.5, 1.5 and 2.5.
                QuadToInst.transform.localPosition = new Vector3(j + 0.5f, 0, i + 0.5f);
              
            }
      
        }
    }
}
