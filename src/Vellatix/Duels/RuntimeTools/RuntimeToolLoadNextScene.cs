/*
 * Debug panel with one button per scene in the database that loads that scene. The scene list is
 * read once, and read again only while it is empty.
 */
using System.Linq;
using UnityEngine;
using Vellatix;
using Vellatix.Duels;

namespace Vellatix.Duels
{
	public class RuntimeToolLoadNextScene : RuntimeTool {

        private SceneInfo[] _sceneInfos;

        public override void Show ()
		{

            if (_sceneInfos == null || _sceneInfos.Length == 0) {
                _sceneInfos = DB.GetItems<SceneInfo>().ToArray();
            }


            _sceneInfos.ForEach(s => {
                if (Button(s.name)) {
                    Scenes.instance.LoadScene(s);
                }
            });
		}
	}
}
