-- Genders (gender).
gender{ Name="Male", ImagePath="ip:Icon.png" }
gender{ Name="Female", ImagePath="ip:Icon.png" }
