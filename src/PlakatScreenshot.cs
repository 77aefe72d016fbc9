using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class PlakatScreenshot : MonoBehaviour
{
    private int ScreenshotId = -1;

	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	    if (Input.GetKeyDown(KeyCode.F12))
	    {
	        TakeScreenshot();
	    }
	}

    private void TakeScreenshot()
    {
        Debug.Log("taking shot");

        Application.CaptureScreenshot(GetScreenshotFilename(), 4);

        Debug.Log("done");
    }

    private string GetScreenshotFilename()
    {
        string baseName = @"E:\Unity Projects\FarmForYourLife\Screenshots\";

        //get the id of the last screenshot if the id is not yet known
        if (ScreenshotId == -1)
        {
            ScreenshotId = 0;

            List<string> files = new List<string>(Directory.GetFiles(baseName));

            foreach (string file in files)
            {
                string id = file.Substring(file.Length - 8, 4);
                int screenshotId;
                if (!int.TryParse(id, out screenshotId)) continue;

                //compare whether the current filename is more recent than the filename of the farthest screenshot
                if (screenshotId >= ScreenshotId)
                {
                    ScreenshotId = screenshotId;
                    ScreenshotId += 1;
                }
            }
        }

        return baseName + "FFYL" + (ScreenshotId++).ToString("0000") + ".png";
    }
}
