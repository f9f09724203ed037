/*
 * Returns the controller's Host and Port as an object array. This ToRequest hides the base string
 * method rather than overriding it.
 */
using ru.evrevex.durak;

public class MainConnectRequestCmd: BaseRequestCmd{
	public MainConnectRequestCmd (MainGameController mgc) : base(-1, mgc) {

	}
	
	public object[] ToRequest () {
		return new object[]{this.Controller.Host, Controller.Port};
	}
}
