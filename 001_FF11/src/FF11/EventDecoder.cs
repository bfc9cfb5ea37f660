/*
 * Pairs a script with a decoder; both constructors are private, and StepTo returns true.
 */
namespace FF11{
class EventScriptDecoder{
	private EventScriptDecoder(){ }
}

class EventScript{
	private EventScriptDecoder m_decoder;

	private EventScript(EventScriptDecoder decoder){
		m_decoder = decoder;
	}
	public virtual bool StepTo(){
		return true;
	}
}

}
