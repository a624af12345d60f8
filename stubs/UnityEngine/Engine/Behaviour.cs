// Stands in for UnityEngine.Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
				{
					return;
				}
				_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && go != null && go.IsLive)
				{
					if (value)
					{
						mb.CallEnable();
					}
					else
					{
						mb.CallDisable();
					}
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return _enabled && go != null && go.IsLive; }
		}
	}
}
