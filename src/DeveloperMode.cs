/*
 * Turns on a developer flag for three minutes when buttons are pressed in the order 1, 4, 5, 6, 3,
 * 2. Each button moves DevCount from its step to the next, and a wrong press sends it back to 0.
 * At step 5, Btn2 starts SetDevMode, which writes 1 to a cache file, waits, and then writes 0;
 * leaving the scene before the wait is over writes the 0 at once.
 * DevBool stops the sequence from starting a second run while one is already running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeveloperMode : MonoBehaviour
{
    private int DevCount;
    private bool DevBool; // repeat button pushing

    string filePath; // dev bin path

    public void Btn1()
    {
        if (DevCount == 0)
        {
            DevCount = 1;
        }
        else if (DevCount > 1)
        {
            DevCount = 0;
        }
    }

    public void Btn2()
    {
        if (DevCount == 5)
        {
            // DevCount stays at 5 after a success, so pressing Btn2 again once the timer has ended
            // starts another run.
            if (!DevBool)
            {
                StartCoroutine(SetDevMode());
                DevBool = true;
            }
        }
        else
        {
            DevCount = 0;
        }
    }

    public void Btn3()
    {
        if (DevCount == 4)
        {
            DevCount = 5;
        }
        else
        {
            DevCount = 0;
        }
    }

    public void Btn4()
    {
        if (DevCount == 1)
        {
            DevCount = 2;
        }
        else
        {
            DevCount = 0;
        }
    }

    public void Btn5()
    {
        if (DevCount == 2)
        {
            DevCount = 3;
        }
        else
        {
            DevCount = 0;
        }
    }

    public void Btn6()
    {
        if (DevCount == 3)
        {
            DevCount = 4;
        }
        else
        {
            DevCount = 0;
        }
    }

    IEnumerator SetDevMode()
    {
        if (!System.IO.Directory.Exists(Application.persistentDataPath + "/cache/"))
        {
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/cache/");
        }

        filePath = Application.persistentDataPath + "/cache/UnityDummy.bin"; // 이름 변경 금지

        // OpenOrCreate writes from the start of the file without truncating it, and the same path
        // is reopened after the wait.
        System.IO.FileStream file = new System.IO.FileStream(
        filePath,
        System.IO.FileMode.OpenOrCreate,
        System.IO.FileAccess.Write);

        System.IO.StreamWriter writer = new System.IO.StreamWriter(file, System.Text.Encoding.Unicode);
        writer.WriteLine("1");
        writer.Close();

        // The flag stays at 1 for 180 seconds before 0 is written to the same file.
        yield return Misc.YieldInstructionCache.WaitForSeconds(180f); // 3분

        file = new System.IO.FileStream(
        filePath,
        System.IO.FileMode.OpenOrCreate,
        System.IO.FileAccess.Write);
        writer = new System.IO.StreamWriter(file, System.Text.Encoding.Unicode);
        writer.WriteLine("0");
        writer.Close();
        DevBool = false;
    }

    // Leaving the scene stops SetDevMode during its wait, so the flag goes back to 0 here.
    void OnDisable()
    {
        if (DevBool)
        {
            System.IO.File.WriteAllText(filePath, "0" + System.Environment.NewLine, System.Text.Encoding.Unicode);
            DevBool = false;
        }
    }
}
