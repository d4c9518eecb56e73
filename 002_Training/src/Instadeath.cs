/*
 * Enemy that ends the level when a root touches it, unless that root's resource manager is
 * protected, in which case the enemy is destroyed instead. Otherwise the root is tinted
 * NotificationColor. One second later, the fail screen (child 2 of WinFailScreensCanvas) and the
 * dialog holder (child 0 of its parent) are shown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Instadeath : Enemy
{
    public Color NotificationColor;

    GameObject failScreen;

    protected override void Start()
    {
        failScreen = GameObject.Find("WinFailScreensCanvas").transform.GetChild(2).gameObject;

        base.Start();
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        RootCollider rootCol = other.GetComponent<RootCollider>();

        if (rootCol != null)
        {
            RootPath path = rootCol.getRoot();

            if (path.RootsResourceManager.isProtected)
            {
                Destroy(gameObject);
                return;
            }

            path.RootsRootSystem.SetRootColor(path, NotificationColor);
            StartCoroutine("showFailScreen");
        }
    }

    private IEnumerator showFailScreen()
    {
        yield return new WaitForSeconds(1.0f);
        failScreen.SetActive(true);
        failScreen.transform.parent.GetChild(0).gameObject.SetActive(true); // set the dialog box holder to active
    }
}
