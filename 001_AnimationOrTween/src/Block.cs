using UnityEngine;

public interface IPowerable {
	void setPower(bool flag);
}

public interface IBlock {
	void init(bool isWall);
	void clear();
	void reset();
	void resetParent();
	void resetPosition();
	
	void relocateBegin(bool enable);
	void relocateEnd(bool enable);
	void rivision(int x,int y,int z);
	
	void sendCrash(int x, int y, int z);
	void hook();
	void unHook();
}
