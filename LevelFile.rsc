! The levels of level mode, in the format of the Rsc comment in src/LevelGenerator.cs.
#LEVEL - 1
! sixteen blocks of ground, a power-up on the way, a death cube beside it
>Gamerule Fog.Dens = .02
+e 0,-1.5,0
:rep 15
+er 0,0,5
+ju 0,1.5,-30
+fu 0,1.5,0
+d 3,1,40
#LEVEL - 2
! faster, heavier, with death cubes drifting away from the way
>Gamerule Speed = 8
>Gamerule Gravity = -12
>Gamerule Death = -20
:let "side" 2
:let "row"
:blk 2
+er 0,0,5
+du "side",2,0
+e 0,-1.5,0,4,1,5
:rep 12
:blk 2
:exc "row"
:inc "side"
+ju 0,1.5,-10
+fu 0,1.5,0
#END_OF_FILE
