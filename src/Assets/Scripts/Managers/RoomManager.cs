/*
 * Builds a random path of rooms through a 4x4 grid and then shows one room at a time. Start marks
 * cells by a recursive random walk in SetNextRoom from row 0 until it steps past row 3.
 * SetRoomDoors then opens doors between marked neighbours and puts the goat in the last cell
 * walked. ChangeRoom moves the current coordinates, and after a short coroutine delay ShowRoom
 * activates the matching Room and the character.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoomManager : MonoBehaviour
{
    /// <summary>
    /// Indexed [x, y] with y as the row; 1 marks a cell on the walked path and 0 a cell that is not
    /// used.
    /// </summary>
    private int[,] roomMatrix;
    private int currentRoomX;
    private int currentRoomY;
    private int startRoomX;
    private int startRoomY;
    /// <summary>
    /// Last cell marked by the walk, which is in row 3 once the walk ends; SetRoomDoors shows the
    /// goat there.
    /// </summary>
    private int exitRoomX;
    private int exitRoomY;
    private int nextRoomX;
    private int nextRoomY;
    public List<Room> rooms;
    public Character character;
    private Room currentRoom;

    public static RoomManager instance;


    // Start is called before the first frame update
    void Start()
    {
        instance = this;
        roomMatrix = new int[4, 4];
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                roomMatrix[i, j] = 0;
            }
        }

        startRoomY = 0;
        // The int overload of Random.Range excludes its maximum, so the start column is 0, 1 or 2.
        startRoomX = Random.Range(0, 3);
        currentRoomX = startRoomX;
        currentRoomY = startRoomY;

        SetNextRoom();
    }

    private void SetNextRoom()
    {
        // Y grows by at most one per step, so reaching 4 means the walk has left the grid from row
        // 3 and the layout is complete.
        if (currentRoomY == 4)
        {
            PrintMatrix();
            SetRoomDoors();
            currentRoomX = startRoomX;
            currentRoomY = startRoomY;
            ShowRoom();
        }
        else
        {
            exitRoomX = currentRoomX;
            exitRoomY = currentRoomY;

            roomMatrix[currentRoomX, currentRoomY] = 1;
            SetRandomDirection();
            // Rejects steps off the left or right edge and steps onto a marked cell; the row check
            // keeps the index in range when nextRoomY is 4. Stepping down always passes because
            // rows below hold no marks, so the loop ends.
            while (nextRoomX < 0 || nextRoomX > 3 || (nextRoomX >= 0 && nextRoomX <= 3 && nextRoomY < 4 && roomMatrix[nextRoomX, nextRoomY] == 1))
            {
                SetRandomDirection();
            }
            currentRoomX = nextRoomX;
            currentRoomY = nextRoomY;
            SetNextRoom();
        }
    }

    private void SetRandomDirection()
    {
        nextRoomX = currentRoomX;
        nextRoomY = currentRoomY;
        // Values 0 to 4: 0 and 1 go right, 2 and 3 go left, and 4 goes down a row.
        int r = Random.Range(0, 5);
        if (r <= 1)
        {
            nextRoomX = currentRoomX + 1;
        }
        else if (r <= 3)
        {
            nextRoomX = currentRoomX - 1;
        }
        else
        {
            nextRoomY = currentRoomY + 1;
        }
    }

    private void SetRoomDoors()
    {
        foreach (Room r in rooms)
        {
            int x = r.idX;
            int y = r.idY;

            if (roomMatrix[x, y] == 1)
            {
                r.doorTop.SetActive(false);
                r.doorBottom.SetActive(false);
                r.doorLeft.SetActive(false);
                r.doorRight.SetActive(false);

                // Doors follow any marked neighbour in the matrix, not only the previous and next
                // steps of the walk. Top is y - 1 because rows grow downward.
                if (y - 1 >= 0 && roomMatrix[x, y - 1] == 1)
                {
                    r.doorTop.SetActive(true);
                }

                if (y + 1 < 4 && roomMatrix[x, y + 1] == 1)
                {
                    r.doorBottom.SetActive(true);
                }

                if (x - 1 >= 0 && roomMatrix[x - 1, y] == 1)
                {
                    r.doorLeft.SetActive(true);
                }

                if (x + 1 < 4 && roomMatrix[x + 1, y] == 1)
                {
                    r.doorRight.SetActive(true);
                }

                if (x == exitRoomX && y == exitRoomY)
                {
                    r.goat.SetActive(true);
                }
            }
        }
    }

    private void PrintMatrix()
    {
        string rowStr = string.Empty;
        for (int j = 0; j < 4; j++)
        {
            rowStr = string.Empty;
            for (int i = 0; i < 4; i++)
            {
                rowStr += roomMatrix[i, j].ToString() + " ";
            }
            Debug.Log(rowStr);
        }
    }

    public void ChangeRoom(int changeX, int changeY)
    {
        // hide current room and character
        Debug.Log("Changing from " + currentRoomX + " " + currentRoomY);
        // currentRoom is set only by ShowRoom, so this relies on the ShowRoom call at the end of
        // the walk having run.
        currentRoom.gameObject.SetActive(false);
        currentRoomX += changeX;
        currentRoomY += changeY;

        // place character on opposite side of door
        character.gameObject.SetActive(false);
        // changeX is checked first, so if both are nonzero only the horizontal placement happens.
        // Going right (changeX 1) puts the character near the left edge at x -9.63; going down a
        // row (changeY 1) puts it near the top at y 3.28.
        if (changeX == 1)
        {
            character.transform.position = new Vector3(-9.63f, character.transform.position.y, character.transform.position.z);
        }
        else if (changeX == -1)
        {
            character.transform.position = new Vector3(9.63f, character.transform.position.y, character.transform.position.z);
        }
        else if (changeY == 1)
        {
            character.transform.position = new Vector3(character.transform.position.x, 3.28f, character.transform.position.z);
        }
        else if (changeY == -1)
        {
            character.transform.position = new Vector3(character.transform.position.x, -3.28f, character.transform.position.z);
        }
        Debug.Log("Changing to " + currentRoomX + " " + currentRoomY);

        StartCoroutine(ChangeRoomCoroutine());
    }

    private void ShowRoom()
    {
        foreach (Room r in rooms)
        {
            // If no room matches, currentRoom keeps its previous value, and the room just hidden
            // is shown again.
            if (r.idX == currentRoomX && r.idY == currentRoomY)
            {
                currentRoom = r;
                break;
            }
        }
        if (currentRoom != null)
        {
            currentRoom.gameObject.SetActive(true);
            character.gameObject.SetActive(true);
        }
    }

    IEnumerator ChangeRoomCoroutine()
    {
        yield return new WaitForSeconds(0.2f);
        ShowRoom();
    }


    // Update is called once per frame
    void Update()
    {
        
    }
}
