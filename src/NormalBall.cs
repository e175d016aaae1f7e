/*
 * When this enabled ball hits a collider tagged Target, it reports the pass to LevelManager, which
 * it reaches lazily through GameFacade; LevelManager ignores repeat reports.
 */
using UnityEngine;

/// <summary>
/// 普通小球：碰到 Target 即过关
/// </summary>
public class NormalBall : MonoBehaviour
{
    private LevelManager levelMng;

    public LevelManager LevelMng
    {
        get
        {
            if (levelMng == null)
            {
                levelMng = GameFacade.Instance.LevelMng;
            }

            return levelMng;
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // 坠落挑战中脚本在相机推移结束后才启用，之前的碰撞不算
        if (!enabled)
        {
            return;
        }

        if (collision.collider.tag == "Target")
        {
            LevelMng.LevelPass();
        }
    }
}
